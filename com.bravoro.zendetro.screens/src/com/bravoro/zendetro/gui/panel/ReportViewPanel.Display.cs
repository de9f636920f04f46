/*
 * Turns a received report into what the report window shows, and exports it. ShowReportCallback
 * always runs on the UI thread and keeps the request parameters and document. It then shows a
 * waiting text, a no-data message, the page from ReportToHtml in the browser, or one
 * ReportTablePanel per table node in tablesPanel. bindSave handles page setup, print and
 * save-to-file by the Tag of the menu item or control that sent it. The static helpers open a
 * preset report window and render a grid or a name/value list as HTML with the shared tableStyle.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>
    /// Showing a received report (as HTML in the browser, or as tables), saving and printing it,
    /// and the entry points that open the report window.
    /// </summary>
    partial class ReportViewPanel
    {
        private delegate void ShowReportDelegate(Hashtable parameters, XmlDocument report);

        private void init()
        {
            reportTables = new Hashtable();
            reportData = new Hashtable();
            settingsDocument = new XmlDocument();
        }

        /// <summary>
        /// A report arrived (or a request started, with no report yet): the waiting text, the
        /// report in the chosen form, or a message when the report has no data.
        /// </summary>
        private void ShowReportCallback(Hashtable parameters, XmlDocument report)
        {
            // From another thread the call is posted to the control's thread and this call returns
            // at once; the posted copy then does the work.
            if (InvokeRequired)
            {
                BeginInvoke(new ShowReportDelegate(ShowReportCallback), parameters, report);
                return;
            }
            // The parameters are replaced even when no report has come yet.
            reportData = parameters;
            if (report == null)
            {
                // A null report means a request has just started, as ReportSelector signals with
                // StartReport.
                infoControl.Mode = ReportPanelInfoControlMode.Process;
                infoControl.Text = Resources.getResource("reports.waitText");
                infoControl.Visible = true;
                infoControl.BringToFront();
                return;
            }
            // The document is kept for bindSave's save command.
            reportXml = report;
            XmlNodeList reports = report.GetElementsByTagName("report");
            // A document with no "report" element, or one with no child nodes, counts as having no
            // data.
            if (reports.Count == 0 || reports[0].ChildNodes.Count == 0)
            {
                infoControl.Mode = ReportPanelInfoControlMode.Exclamation;
                infoControl.Text = Resources.getResource("reports.noData");
                infoControl.Visible = true;
                infoControl.BringToFront();
                return;
            }
            // The output form is read from the selector now, at display time, not when the request
            // was sent.
            reportDataType = reportSelector.ReportDataType;
            infoControl.Visible = false;
            // Every form other than HTML, Excel included, takes the table path.
            if (reportDataType == ReportDataType.HTML)
            {
                tablesPanel.Visible = false;
                browser.Visible = true;
                browser.DocumentText = ReportToHtml(report);
                browser.BringToFront();
            }
            else
            {
                browser.Visible = false;
                tablesPanel.SuspendLayout();
                // The old sections are removed, and the grid list is emptied to match before it is
                // filled again.
                tablesPanel.Controls.Clear();
                dataGridViews.Clear();
                foreach (XmlNode table in reports[0].ChildNodes)
                {
                    ReportTablePanel panel = new ReportTablePanel();
                    panel.XmlDoc = table;
                    panel.Expanded = true;
                    tablesPanel.Controls.Add(panel);
                    // All sections dock to the top. Bringing each new one to the front docks it
                    // after, and so below, the earlier ones, which keeps the tables in document
                    // order from top to bottom.
                    panel.BringToFront();
                    if (panel.IsTable)
                        dataGridViews.Add(panel.FList.table);
                    // When the loop ends, reportTablePanel holds the last section.
                    reportTablePanel = panel;
                }
                // Layout is suspended while the sections are added and done once at the end.
                tablesPanel.ResumeLayout(true);
                tablesPanel.Visible = true;
                tablesPanel.BringToFront();
            }
        }

        /// <summary>The report's tables as one HTML page (the report style, caption, header row, data rows).</summary>
        private string ReportToHtml(XmlDocument report)
        {
            StringBuilder sb = new StringBuilder("<html><head>" + tableStyle + "</head><body>");
            // Only the first "report" element is rendered.
            foreach (XmlNode table in report.GetElementsByTagName("report")[0].ChildNodes)
            {
                string caption = table.Attributes != null && table.Attributes["name"] != null ? table.Attributes["name"].Value : "";
                sb.Append("<table class='table' width='100%'><caption class='tableCaption'>" + HttpUtility.HtmlEncode(Resources.getReportString(caption)) + "</caption>");
                bool alternate = false;
                foreach (XmlNode row in table.ChildNodes)
                {
                    if (row.NodeType != XmlNodeType.Element)
                        continue;
                    bool header = row.Name == "th";
                    // Only data rows flip the stripe, so the first data row after a header is
                    // plain, the second striped, and so on.
                    sb.Append(header ? "<tr class='headerRow'>" : (alternate ? "<tr class='alternateRow'>" : "<tr>"));
                    foreach (XmlNode cell in row.ChildNodes)
                        sb.Append((header ? "<td class='header_cell'>" : "<td class='string_cell'>") + HttpUtility.HtmlEncode(Resources.getReportString(cell.InnerText)) + "</td>");
                    sb.Append("</tr>");
                    if (!header)
                        alternate = !alternate;
                }
                sb.Append("</table><br/>");
            }
            return sb.Append("</body></html>").ToString();
        }

        /// <summary>The menu and selector commands: page setup, print, or save as an HTML file.</summary>
        private void bindSave(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            // Menu items are ToolStripItems, not Controls, so the tag is read from whichever kind
            // sent the command; the selector's print button comes as a Control.
            object tag = item != null ? item.Tag : (sender is Control ? ((Control)sender).Tag : null);
            if ("setup".Equals(tag))
            {
                browser.ShowPageSetupDialog();
                return;
            }
            if ("print".Equals(tag))
            {
                // Printing uses the browser, so it works only while the HTML view is shown.
                if (browser.Visible)
                    browser.ShowPrintDialog();
                return;
            }
            // Saving needs a received report; before one arrives the command does nothing.
            if (reportXml == null)
                return;
            SaveFileDialog d = new SaveFileDialog();
            d.DefaultExt = "htm";
            d.Filter = "HTM files(*.htm)|*.htm|All files(*.*)|*.*";
            d.FileName = VisName;
            if (d.ShowDialog() == DialogResult.OK)
                File.WriteAllText(d.FileName, ReportToHtml(reportXml), Encoding.UTF8);
        }

        /// <summary>Opens the report window with the report and users chosen.</summary>
        public static void ShowReport(AllowedReport report, string users)
        {
            // The window opens with the report and users preset; no request is sent until the user
            // clicks Get report.
            ReportViewPanel panel = new ReportViewPanel();
            panel.reportSelector.DefaultReport = report;
            panel.reportSelector.SelectedUser = users;
            panel.Show();
        }

        /// <summary>Writes the grid's visible columns and rows as an HTML table with the report style.</summary>
        public static void SaveToHtml(DataGridView table, string fileName, string title)
        {
            File.WriteAllText(fileName, GridToHtml(table, title), Encoding.UTF8);
        }

        private static string GridToHtml(DataGridView table, string title)
        {
            StringBuilder sb = new StringBuilder("<html><head>" + tableStyle + "</head><body><table class='table' width='100%'><caption class='tableCaption'>" + HttpUtility.HtmlEncode(title) + "</caption><tr class='headerRow'>");
            // Columns are taken in the order of the Columns collection, and hidden ones are left
            // out; hidden rows are skipped below as well.
            foreach (DataGridViewColumn c in table.Columns)
                if (c.Visible)
                    sb.Append("<td class='header_cell'>" + HttpUtility.HtmlEncode(c.HeaderText) + "</td>");
            sb.Append("</tr>");
            foreach (DataGridViewRow r in table.Rows)
            {
                if (!r.Visible)
                    continue;
                sb.Append("<tr>");
                foreach (DataGridViewColumn c in table.Columns)
                    if (c.Visible)
                        sb.Append("<td class='string_cell'>" + HttpUtility.HtmlEncode(Convert.ToString(r.Cells[c.Index].FormattedValue)) + "</td>");
                sb.Append("</tr>");
            }
            return sb.Append("</table></body></html>").ToString();
        }

        /// <summary>A two-column HTML table (name, value) under a caption, with the report style.</summary>
        public static string GetReportHtml(string caption, string[][] data)
        {
            StringBuilder sb = new StringBuilder("<html><head>" + tableStyle + "</head><body><table class='table'><caption class='tableCaption'>" + HttpUtility.HtmlEncode(caption) + "</caption>");
            if (data != null)
                foreach (string[] row in data)
                {
                    // Null or empty rows are skipped. row[0] is a resource key that is translated;
                    // a missing second value gives an empty cell.
                    if (row == null || row.Length == 0)
                        continue;
                    sb.Append("<tr><td class='string_cell'>" + HttpUtility.HtmlEncode(Resources.getResource(row[0])) + "</td><td class='string_cell'>" + HttpUtility.HtmlEncode(row.Length > 1 ? row[1] : "") + "</td></tr>");
                }
            return sb.Append("</table></body></html>").ToString();
        }
    }
}
