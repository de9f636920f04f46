using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart.screen
{
	/// <summary>
	/// Saving the chart's bars to a text file: separator, date and time formats, header and the
	/// column order are chosen in the form; each bar becomes one line.
	/// </summary>
	internal partial class ExportForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btCancel = new Button();
			this.btOK = new Button();
			this.rbBefor = new RadioButton();
			this.lbNa = new Label();
			this.rbLocalTime = new RadioButton();
			this.rbAfter = new RadioButton();
			this.rbServerTime = new RadioButton();
			this.cmbTime = new ComboBox();
			this.lbTime = new Label();
			this.cmbDate = new ComboBox();
			this.cmbFieldSep = new ComboBox();
			this.lbDate = new Label();
			this.lbWhite = new Label();
			this.cbHeader = new CheckBox();
			this.TimeDiff = new GroupBox();
			this.nudTime = new NumericUpDown();
			this.lbHide = new LinkLabel();
			this.panel1 = new Panel();
			this.lbColumn = new Label();
			this.lbvalue = new Label();
			this.listView1 = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.btnUp = new Button();
			this.edFieldSeparator = new TextBox();
			this.lbFieldSeparator = new Label();
			this.lbExample = new Label();
			this.saveFileDialog1 = new SaveFileDialog();
			this.SuspendLayout();
			this.lbFieldSeparator.SetBounds(8, 10, 90, 18);
			this.lbFieldSeparator.Text = Resources.getResource("export.separator");
			this.cmbFieldSep.SetBounds(100, 8, 80, 20);
			this.cmbFieldSep.Items.AddRange(new object[] { ",", ";", "Tab", " " });
			this.cmbFieldSep.SelectedIndex = 0;
			this.edFieldSeparator.SetBounds(186, 8, 30, 20);
			this.lbDate.SetBounds(8, 36, 90, 18);
			this.lbDate.Text = Resources.getResource("export.date");
			this.cmbDate.SetBounds(100, 34, 116, 20);
			this.cmbDate.Items.AddRange(new object[] { "yyyy/MM/dd", "dd.MM.yyyy", "MM/dd/yyyy", "yyyyMMdd" });
			this.cmbDate.SelectedIndex = 0;
			this.lbTime.SetBounds(8, 62, 90, 18);
			this.lbTime.Text = Resources.getResource("export.time");
			this.cmbTime.SetBounds(100, 60, 116, 20);
			this.cmbTime.Items.AddRange(new object[] { "HH:mm:ss", "HH:mm", "HHmmss" });
			this.cmbTime.SelectedIndex = 0;
			this.cbHeader.SetBounds(8, 88, 208, 18);
			this.cbHeader.Text = Resources.getResource("export.header");
			this.TimeDiff.SetBounds(8, 112, 208, 96);
			this.TimeDiff.Text = Resources.getResource("export.timeshift");
			this.rbLocalTime.SetBounds(8, 18, 90, 18);
			this.rbLocalTime.Text = Resources.getResource("export.local");
			this.rbServerTime.SetBounds(8, 40, 90, 18);
			this.rbServerTime.Text = Resources.getResource("export.server");
			this.rbBefor.SetBounds(104, 18, 90, 18);
			this.rbAfter.SetBounds(104, 40, 90, 18);
			this.nudTime.SetBounds(8, 64, 60, 20);
			this.lbNa.SetBounds(72, 66, 120, 18);
			this.lbWhite.SetBounds(0, 0, 0, 0);
			this.TimeDiff.Controls.AddRange(new Control[] { this.rbLocalTime, this.rbServerTime, this.rbBefor, this.rbAfter, this.nudTime, this.lbNa });
			this.lbColumn.SetBounds(224, 10, 150, 18);
			this.lbColumn.Text = Resources.getResource("export.columns");
			this.listView1.SetBounds(224, 30, 150, 150);
			this.listView1.View = View.Details;
			this.listView1.CheckBoxes = true;
			this.columnHeader1.Width = 140;
			this.listView1.Columns.Add(this.columnHeader1);
			this.btnUp.SetBounds(224, 184, 150, 23);
			this.btnUp.Text = Resources.getResource("export.up");
			this.btnUp.Click += new EventHandler(this.OnMoveUp);
			this.lbvalue.SetBounds(8, 214, 366, 18);
			this.lbExample.SetBounds(8, 234, 366, 18);
			this.lbHide.SetBounds(0, 0, 0, 0);
			this.panel1.SetBounds(0, 0, 0, 0);
			this.btOK.SetBounds(218, 258, 75, 23);
			this.btOK.Text = Resources.getResource("OK");
			this.btOK.DialogResult = DialogResult.OK;
			this.btOK.Click += new EventHandler(this.OnOkClick);
			this.btCancel.SetBounds(299, 258, 75, 23);
			this.btCancel.Text = Resources.getResource("Cancel");
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(382, 288);
			this.Controls.AddRange(new Control[] { this.lbFieldSeparator, this.cmbFieldSep, this.edFieldSeparator, this.lbDate, this.cmbDate, this.lbTime, this.cmbTime, this.cbHeader, this.TimeDiff, this.lbColumn, this.listView1, this.btnUp, this.lbvalue, this.lbExample, this.btOK, this.btCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Resources.getResource("popup.savehistory");
			this.Name = "ExportForm";
			this.ResumeLayout(false);
		}

		private void SetIncludeHeader(bool includeHeader)
		{
			cbHeader.Checked = includeHeader;
		}

		/// <summary>Local or server time for the written times.</summary>
		private void setBefAfter()
		{
			rbLocalTime.Checked = settings.UseLocalTime;
			rbServerTime.Checked = !settings.UseLocalTime;
			rbBefor.Visible = rbAfter.Visible = false;
		}

		/// <summary>One checked row per column in the order of the settings.</summary>
		private void initListView()
		{
			listView1.Items.Clear();
			foreach (PriceBarField f in settings.Columns)
			{
				ListViewItem item = new ListViewItem(diBg2Name[f]);
				item.Checked = true;
				listView1.Items.Add(item);
			}
			isLoaded = true;
		}

		private void OnMoveUp(object sender, EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0)
				return;
			ListViewItem item = listView1.SelectedItems[0];
			int i = item.Index;
			if (i <= 0)
				return;
			listView1.Items.RemoveAt(i);
			listView1.Items.Insert(i - 1, item);
			last = i - 1;
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			string sep = cmbFieldSep.Text == "Tab" ? "\t" : (edFieldSeparator.Text.Length > 0 ? edFieldSeparator.Text : cmbFieldSep.Text);
			settings.Separator = sep;
			settings.DateFormat = cmbDate.Text;
			settings.TimeFormat = cmbTime.Text;
			settings.IncludeHeader = cbHeader.Checked;
			settings.UseLocalTime = rbLocalTime.Checked;
			settings.Columns = new List<PriceBarField>();
			foreach (ListViewItem item in listView1.Items)
				if (item.Checked)
					settings.Columns.Add(diName2bg[item.Text]);
		}

		/// <summary>Asks for the format and the file, then writes the chart's bars.</summary>
		public static void ExportHistoryToFile(ChartPanel chart)
		{
			if (chart == null || chart.GetCashItem() == null)
				return;
			ExportSettings settings = new ExportSettings();
			using (ExportForm form = new ExportForm(settings, chart))
			{
				if (form.ShowDialog() != DialogResult.OK)
					return;
				form.saveFileDialog1.FileName = chart.GetSymbol().Replace('/', '_') + ".txt";
				if (form.saveFileDialog1.ShowDialog() != DialogResult.OK)
					return;
				File.WriteAllText(form.saveFileDialog1.FileName, WriteHistory(chart.GetCashItem(), settings));
			}
		}

		/// <summary>The bars of the cash item as text, one line per non-empty bar.</summary>
		public static string WriteHistory(CashItem item, ExportSettings settings)
		{
			StringBuilder sb = new StringBuilder();
			if (settings.IncludeHeader)
				sb.AppendLine(string.Join(settings.Separator, settings.Columns.ConvertAll(c => c.ToString()).ToArray()));
			for (int i = 0; i < item.Count; i++)
			{
				if (item.IsEmpty(i))
					continue;
				List<string> cells = new List<string>();
				DateTime t = new DateTime(item.GetOpenTime(i));
				foreach (PriceBarField f in settings.Columns)
				{
					switch (f)
					{
						case PriceBarField.Date: cells.Add(t.ToString(settings.DateFormat + " " + settings.TimeFormat, CultureInfo.InvariantCulture)); break;
						case PriceBarField.Open: cells.Add(item.GetOpen(i).ToString(CultureInfo.InvariantCulture)); break;
						case PriceBarField.Close: cells.Add(item.GetClose(i).ToString(CultureInfo.InvariantCulture)); break;
						case PriceBarField.High: cells.Add(item.GetHigh(i).ToString(CultureInfo.InvariantCulture)); break;
						case PriceBarField.Low: cells.Add(item.GetLow(i).ToString(CultureInfo.InvariantCulture)); break;
						case PriceBarField.Volume: cells.Add(item.GetVolume(i).ToString(CultureInfo.InvariantCulture)); break;
					}
				}
				sb.AppendLine(string.Join(settings.Separator, cells.ToArray()));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Loading bars from a text file: the separator and the order of the columns (dragged into
	/// place) are set in the form; the bars replace the chart's history as imported data.
	/// </summary>
	internal partial class ColumnOrderForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btCancel = new Button();
			this.edFieldSeparator = new TextBox();
			this.lbFieldSeparator = new Label();
			this.FieldSeparator = new GroupBox();
			this.panel1 = new Panel();
			this.btOK = new Button();
			this.btDefault = new Button();
			this.lbSep = new Label();
			this.lbWhite = new Label();
			this.lbComma = new Label();
			this.lbPointVirgule = new Label();
			this.lbTab = new Label();
			this.lbColumn = new Label();
			this.lbVolume = new Label();
			this.lbLow = new Label();
			this.lbHigh = new Label();
			this.lbClose = new Label();
			this.lbOpen = new Label();
			this.lbDate = new Label();
			this.panel2 = new Panel();
			this.btnAdd = new Button();
			this.nudTime = new NumericUpDown();
			this.rbAfter = new RadioButton();
			this.lbMs = new Label();
			this.rbFirst = new RadioButton();
			this.rbBefor = new RadioButton();
			this.cmbTime = new ComboBox();
			this.rbOmm = new RadioButton();
			this.lbHide = new LinkLabel();
			this.lbNa = new Label();
			this.SuspendLayout();
			this.FieldSeparator.SetBounds(8, 4, 366, 48);
			this.FieldSeparator.Text = Resources.getResource("export.separator");
			this.lbFieldSeparator.SetBounds(8, 20, 80, 18);
			this.edFieldSeparator.SetBounds(90, 18, 40, 20);
			this.edFieldSeparator.Text = ",";
			this.FieldSeparator.Controls.Add(this.lbFieldSeparator);
			this.FieldSeparator.Controls.Add(this.edFieldSeparator);
			this.panel1.SetBounds(8, 58, 366, 60);
			this.panel1.BorderStyle = BorderStyle.FixedSingle;
			Label[] columns = new Label[] { this.lbDate, this.lbOpen, this.lbClose, this.lbHigh, this.lbLow, this.lbVolume };
			string[] names = new string[] { "Date", "Open", "Close", "High", "Low", "Volume" };
			for (int i = 0; i < columns.Length; i++)
			{
				columns[i].Text = names[i];
				columns[i].SetBounds(4 + i * 60, 6, 56, 20);
				columns[i].BorderStyle = BorderStyle.FixedSingle;
				columns[i].TextAlign = ContentAlignment.MiddleCenter;
				columns[i].AllowDrop = true;
				this.panel1.Controls.Add(columns[i]);
			}
			this.lbColumn.Text = "Date";
			this.lbColumn.SetBounds(4, 32, 56, 20);
			this.panel1.Controls.Add(this.lbColumn);
			this.lbSep.SetBounds(8, 124, 366, 18);
			this.btDefault.SetBounds(8, 150, 90, 23);
			this.btDefault.Text = Resources.getResource("Default");
			this.btDefault.Click += new EventHandler(this.OnDefaultClick);
			this.btOK.SetBounds(218, 150, 75, 23);
			this.btOK.Text = Resources.getResource("OK");
			this.btOK.DialogResult = DialogResult.OK;
			this.btCancel.SetBounds(299, 150, 75, 23);
			this.btCancel.Text = Resources.getResource("Cancel");
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(382, 180);
			this.Controls.AddRange(new Control[] { this.FieldSeparator, this.panel1, this.lbSep, this.btDefault, this.btOK, this.btCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Resources.getResource("popup.loadhistory");
			this.Name = "ColumnOrderForm";
			this.ResumeLayout(false);
		}

		private void SetIncludeHeader(bool includeHeader)
		{
			lbSep.Text = includeHeader ? Resources.getResource("export.header") : "";
		}

		private void setBefAfter()
		{
			isLoaded = true;
		}

		/// <summary>Dragging a column label starts moving it.</summary>
		private void Lb_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				((Label)sender).DoDragDrop(((Label)sender).Text, DragDropEffects.Move);
		}

		private void Lb_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(typeof(string)) ? DragDropEffects.Move : DragDropEffects.None;
		}

		/// <summary>A column dropped on another takes its place; the others move along.</summary>
		private void Lb_DragDrop(object sender, DragEventArgs e)
		{
			string name = (string)e.Data.GetData(typeof(string));
			if (name == null || !diName2bg.ContainsKey(name))
				return;
			string target = ((Label)sender).Text;
			if (!diName2bg.ContainsKey(target))
				return;
			PriceBarField moved = diName2bg[name];
			settings.Columns.Remove(moved);
			settings.Columns.Insert(Math.Min(settings.Columns.IndexOf(diName2bg[target]) + 1, settings.Columns.Count), moved);
			ShowColumnOrder();
		}

		/// <summary>Shows the column order of the settings on the labels.</summary>
		private void ShowColumnOrder()
		{
			Label[] columns = new Label[] { lbDate, lbOpen, lbClose, lbHigh, lbLow, lbVolume };
			for (int i = 0; i < columns.Length && i < settings.Columns.Count; i++)
				columns[i].Text = diBg2Name[settings.Columns[i]];
		}

		private void OnDefaultClick(object sender, EventArgs e)
		{
			settings.Columns = new ExportSettings().Columns;
			ShowColumnOrder();
		}

		/// <summary>Asks for the file and its columns, then replaces the chart's bars with the file's.</summary>
		public static void LoadHistoryFromFile(ChartPanel chart)
		{
			if (chart == null || chart.GetCashItem() == null)
				return;
			string path;
			using (OpenFileDialog open = new OpenFileDialog())
			{
				if (open.ShowDialog() != DialogResult.OK)
					return;
				path = open.FileName;
			}
			ExportSettings settings = new ExportSettings();
			using (ColumnOrderForm form = new ColumnOrderForm(settings, chart))
			{
				if (form.ShowDialog() != DialogResult.OK)
					return;
				settings.Separator = form.edFieldSeparator.Text.Length > 0 ? form.edFieldSeparator.Text : ",";
			}
			CashItem item = chart.GetCashItem();
			item.Reload(ReadHistory(File.ReadAllLines(path), settings, item.Period), 1, false, 0);
			chart.IsPaused = true;
			chart.ExtraText = path;
			chart.ReloadSeries(true);
		}

		/// <summary>Bars (BaseInterval) read from text lines in the settings' column order; bad lines are skipped.</summary>
		public static ArrayList ReadHistory(string[] lines, ExportSettings settings, int period)
		{
			ArrayList bars = new ArrayList();
			foreach (string line in lines)
			{
				string[] cells = line.Split(new string[] { settings.Separator }, StringSplitOptions.None);
				if (cells.Length < settings.Columns.Count)
					continue;
				double[] rec = new double[6];
				bool ok = true;
				for (int c = 0; c < settings.Columns.Count && ok; c++)
				{
					string cell = cells[c].Trim();
					switch (settings.Columns[c])
					{
						case PriceBarField.Date:
							DateTime t;
							ok = DateTime.TryParse(cell, CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
							rec[0] = t.Ticks;
							break;
						default:
							double v;
							ok = double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
							rec[FieldRow(settings.Columns[c])] = v;
							break;
					}
				}
				if (ok)
					bars.Add(new BaseInterval(rec, period, 0));
			}
			return bars;
		}

		/// <summary>Position of a price field in a bar record: 1 open, 2 close, 3 high, 4 low, 5 volume.</summary>
		private static int FieldRow(PriceBarField f)
		{
			switch (f)
			{
				case PriceBarField.Open: return 1;
				case PriceBarField.Close: return 2;
				case PriceBarField.High: return 3;
				case PriceBarField.Low: return 4;
				default: return 5;
			}
		}
	}
}
