/*
 * Builds a report request from the user's choices and hands it on. The constructor fills the
 * report list from the cache's allowed reports, sorted, and sets defaults for the output form and
 * the period. On Get report, getReportButton_Click fills a parameter Hashtable from the chosen
 * report, users and period. For an external report with a live order stream it raises StartReport
 * with no document and calls BeginGetReport, and the answer comes back through OnReceive as
 * ReceiveReport. Any other report is built at once by GetInternalReport and passed with
 * StartReport. Print only raises PrintReport, with the print button as sender.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.panel
{
	/// <summary>
	/// The request bar of the report window: which report, for which users (logins, empty for
	/// all), the period (advanced mode) and how to show it. "Get report" asks the report's data
	/// cache: an internal report is built at once (StartReport), an external one comes back from
	/// the order stream (ReceiveReport). The parameter keys are those of GetReportScreen.
	/// </summary>
	public class ReportSelector : UserControl
	{
		private readonly MultiDataCache multiCache;
		private readonly ComboBox reportCombo = new ComboBox();
		private readonly TextBox usersTextBox = new TextBox();
		private readonly DateTimePicker beginPicker = new DateTimePicker();
		private readonly DateTimePicker endPicker = new DateTimePicker();
		private readonly ComboBox dataTypeCombo = new ComboBox();
		private readonly Button getReportButton = new Button();
		private readonly Button printButton = new Button();
		private readonly Panel advancedPanel = new Panel();
		private bool advancedMode;

		public event ReportSreamCallback StartReport;
		public event ReportSreamCallback ReceiveReport;
		public event EventHandler PrintReport;

		public ReportSelector(MultiDataCache multiCache)
		{
			this.multiCache = multiCache;
			// The height set here is temporary; AdvancedMode = false at the end of the constructor
			// sets it to 30.
			Height = 58;

			reportCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			reportCombo.Location = new Point(4, 4);
			reportCombo.Width = 200;
			if (multiCache != null)
			{
				ArrayList reports = multiCache.AllowedReports;
				// AllowedReports builds a fresh list on every read, so sorting it changes only
				// this copy. The items' own comparison decides the order.
				reports.Sort();
				reportCombo.Items.AddRange(reports.ToArray());
			}
			// With no allowed reports nothing is selected, DefaultReport is null, and Get report
			// does nothing.
			if (reportCombo.Items.Count > 0)
				reportCombo.SelectedIndex = 0;

			usersTextBox.Location = new Point(210, 4);
			usersTextBox.Width = 140;

			dataTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			dataTypeCombo.Location = new Point(356, 4);
			dataTypeCombo.Width = 80;
			// HTML is listed first and selected, so it is the form used unless the user changes
			// it.
			dataTypeCombo.Items.AddRange(new object[] { ReportDataType.HTML, ReportDataType.Table, ReportDataType.Excel });
			dataTypeCombo.SelectedIndex = 0;

			getReportButton.Text = Resources.getResource("report.button_get");
			getReportButton.Location = new Point(442, 3);
			getReportButton.Click += new EventHandler(getReportButton_Click);
			printButton.Text = Resources.getResource("mainmenu.actions.print");
			printButton.Location = new Point(522, 3);
			// The tag marks this button as the print command for a handler that reads the sender's
			// Tag, as bindSave does.
			printButton.Tag = "print";
			printButton.Click += delegate(object s, EventArgs e) { if (PrintReport != null) PrintReport(printButton, e); };

			advancedPanel.Location = new Point(0, 30);
			advancedPanel.Size = new Size(600, 26);
			beginPicker.Location = new Point(4, 2);
			beginPicker.Format = DateTimePickerFormat.Short;
			// The default period runs from one month before today to tomorrow, so all of today is
			// inside it.
			beginPicker.Value = DateTime.Today.AddMonths(-1);
			endPicker.Location = new Point(210, 2);
			endPicker.Format = DateTimePickerFormat.Short;
			endPicker.Value = DateTime.Today.AddDays(1);
			advancedPanel.Controls.Add(beginPicker);
			advancedPanel.Controls.Add(endPicker);

			Controls.AddRange(new Control[] { reportCombo, usersTextBox, dataTypeCombo, getReportButton, printButton, advancedPanel });
			AdvancedMode = false;
		}

		/// <summary>With advanced mode the period can be chosen; otherwise the report covers all time.</summary>
		public bool AdvancedMode
		{
			get { return advancedMode; }
			set
			{
				advancedMode = value;
				advancedPanel.Visible = value;
				// At 58 pixels the second row shows (it sits at y 30 and is 26 tall); at 30 only
				// the first row shows.
				Height = value ? 58 : 30;
			}
		}

		public ReportDataType ReportDataType
		{
			get { return (ReportDataType)dataTypeCombo.SelectedItem; }
			set { dataTypeCombo.SelectedItem = value; }
		}

		/// <summary>The report chosen (matched by id).</summary>
		public AllowedReport DefaultReport
		{
			get { return reportCombo.SelectedItem as AllowedReport; }
			set
			{
				if (value == null)
					return;
				// Reports are matched by Id, because the object passed in may come from another
				// list. The loop does not stop at a match, and with no match the selection is left
				// as it was.
				foreach (AllowedReport r in reportCombo.Items)
					if (r.Id == value.Id)
						reportCombo.SelectedItem = r;
			}
		}

		/// <summary>The logins the report is for, separated by ',' or ';'; empty for all users.</summary>
		public string SelectedUser
		{
			get { return usersTextBox.Text; }
			// Null is stored as an empty string, which getReportButton_Click reads as all users.
			set { usersTextBox.Text = value ?? ""; }
		}

		private static string Format(DateTime t)
		{
			// Day, month, year and 24-hour time: the 5th of March at 14:07:09 is written
			// 05.03.yyyy 14:07:09.
			return t.ToString("dd.MM.yyyy HH:mm:ss");
		}

		public void getReportButton_Click(object sender, EventArgs e)
		{
			AllowedReport rep = DefaultReport;
			// Without a report or its data cache the click is ignored.
			if (rep == null || rep.DataCache == null)
				return;
			Hashtable pTable = new Hashtable();
			string users = SelectedUser.Trim();
			// An empty box or "all" in any letter case means all users, sent as user id -1.
			if (users == "" || users.ToLower() == "all")
			{
				pTable["userid"] = -1;
				pTable["user"] = "All users";
			}
			else
			{
				// Only the first login is looked up: "u1; u2" gives "u1". The whole text stays
				// under "user" for display.
				string first = users.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
				com.bravoro.zendetro.cache.User u = rep.DataCache.getUserByLogin(first);
				// When the login is not found, the login text itself is sent as the user id.
				pTable["userid"] = u != null ? u.Pin : first;
				pTable["user"] = users;
			}
			pTable["reporttype"] = rep.Id;
			pTable["report"] = rep.ToString();
			// Outside advanced mode the begin is the string "-1" and the end is the current time.
			pTable["begin"] = advancedMode ? Format(beginPicker.Value) : "-1";
			pTable["end"] = Format(advancedMode ? endPicker.Value : DateTime.Now);
			pTable["crated"] = DateTime.Now;
			pTable["timeout"] = 600000;
			pTable["dataCache"] = rep.DataCache;
			pTable["showLots"] = BaseApplication.App.Settings.ShowLots;

			// Only an external report with a live order stream goes out asynchronously; otherwise
			// even an external report is built by GetInternalReport.
			if (rep.ExternalType && rep.DataCache.OrderExecutor != null && rep.DataCache.OrderExecutor.OrderStream != null)
			{
				ReportSreamCallback callback = new ReportSreamCallback(OnReceive);
				// The callback is also stored in the parameter table, so it travels with the
				// request.
				pTable["reportCallback"] = callback;
				// StartReport with a null document lets the viewer show its waiting text before
				// the answer arrives; ShowReportCallback treats a null report that way.
				if (StartReport != null)
					StartReport(pTable, null);
				// The answer reaches OnReceive, which raises ReceiveReport; the viewer's handler
				// moves the call to the UI thread when needed.
				rep.DataCache.OrderExecutor.OrderStream.BeginGetReport(pTable, callback);
			}
			else
			{
				XmlDocument doc = rep.DataCache.GetInternalReport(pTable);
				if (StartReport != null)
					StartReport(pTable, doc);
			}
		}

		private void OnReceive(Hashtable parameters, XmlDocument report)
		{
			if (ReceiveReport != null)
				ReceiveReport(parameters, report);
		}
	}
}
