using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ChartElements;
using MSFLReflection;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart.screen
{
	/// <summary>
	/// MetaStock export: the chart's bars are written as a security of a MetaStock directory
	/// through the MetaStock file library (msfl70.dll, a native Windows library; where it is
	/// missing the export reports the error in the status bar).
	/// </summary>
	partial class ChartExporter
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.folderBrowserDialog = new FolderBrowserDialog();
			this.browseButton = new Button();
			this.toolTip = new ToolTip(this.components);
			this.dirPathLabel = new Label();
			this.dirPathTextBox = new TextBox();
			this.statusBar = new StatusBar();
			this.progressPanel = new StatusBarPanel();
			this.progressBar = new ProgressBar();
			this.namePeriodicityLabel = new Label();
			this.symbolNameLabel = new Label();
			this.symbolNameTextBox = new TextBox();
			this.overwriteCheckBox = new CheckBox();
			this.namePeriodicityTextBox = new TextBox();
			this.startMetastockCheckBox = new CheckBox();
			this.groupBox = new GroupBox();
			this.SuspendLayout();
			this.groupBox.SetBounds(8, 4, 376, 170);
			this.dirPathLabel.SetBounds(10, 20, 200, 16);
			this.dirPathTextBox.SetBounds(10, 38, 300, 20);
			this.browseButton.SetBounds(316, 36, 50, 23);
			this.browseButton.Text = "...";
			this.browseButton.Click += new EventHandler(this.OnBrowseClick);
			this.namePeriodicityLabel.SetBounds(10, 64, 200, 16);
			this.namePeriodicityTextBox.SetBounds(10, 82, 356, 20);
			this.symbolNameLabel.SetBounds(10, 106, 200, 16);
			this.symbolNameTextBox.SetBounds(10, 124, 160, 20);
			this.overwriteCheckBox.SetBounds(180, 124, 186, 20);
			this.overwriteCheckBox.Checked = true;
			this.startMetastockCheckBox.SetBounds(180, 146, 186, 20);
			this.groupBox.Controls.AddRange(new Control[] { this.dirPathLabel, this.dirPathTextBox, this.browseButton, this.namePeriodicityLabel, this.namePeriodicityTextBox, this.symbolNameLabel, this.symbolNameTextBox, this.overwriteCheckBox, this.startMetastockCheckBox });
			this.progressPanel.AutoSize = StatusBarPanelAutoSize.Spring;
			this.statusBar.Panels.Add(this.progressPanel);
			this.statusBar.ShowPanels = true;
			this.statusBar.Dock = DockStyle.Bottom;
			this.progressBar.SetBounds(8, 180, 376, 12);
			this.ClientSize = new Size(392, 250);
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.statusBar);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "ChartExporter";
			this.ResumeLayout(false);
		}

		private void OnBrowseClick(object sender, EventArgs e)
		{
			this.folderBrowserDialog.SelectedPath = this.dirPathTextBox.Text;
			if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				this.dirPathTextBox.Text = this.folderBrowserDialog.SelectedPath;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Opens (creating when needed) the MetaStock directory, adds the security under the
		/// given name and symbol and writes one price record per bar; the progress bar follows
		/// the bars. The library is shut down whatever happens.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (chart == null || chart.GetCashItem() == null || string.IsNullOrEmpty(dirPathTextBox.Text))
				return;
			CashItem item = chart.GetCashItem();
			bool initialized = false;
			byte dir = 0;
			try
			{
				Directory.CreateDirectory(dirPathTextBox.Text);
				int rc = MsflNative.MSFL1_Initialize(Application.ProductName, "", MSFL_Limitations.MSFL_MAX_OPEN_DIRECTORIES);
				if (rc < 0)
					throw new InvalidOperationException("MSFL1_Initialize " + rc);
				initialized = true;
				rc = MsflNative.MSFL1_OpenDirectory(dirPathTextBox.Text, ref dir, MSFL_OpenDirectoryFlags.MSFL_DIR_CREATE | MSFL_OpenDirectoryFlags.MSFL_DIR_BUILD_MS_FILES);
				if (rc < 0)
					throw new InvalidOperationException("MSFL1_OpenDirectory " + rc);
				MSFLSecurityInfo_struct info = new MSFLSecurityInfo_struct();
				info.dwTotalSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(MSFLSecurityInfo_struct));
				info.szName = namePeriodicityTextBox.Text;
				info.szSymbol = symbolNameTextBox.Text;
				info.cPeriodicity = (byte)(Periods.IsIntraday(item.Period) ? 'I' : 'D');
				info.wInterval = (ushort)(Periods.IsIntraday(item.Period) ? item.Period : 0);
				rc = MsflNative.MSFL1_AddSecurity(dir, ref info, overwriteCheckBox.Checked ? 1 : 0);
				if (rc < 0)
					throw new InvalidOperationException("MSFL1_AddSecurity " + rc);
				rc = MsflNative.MSFL1_LockSecurity(info.hSecurity, 1);
				progressBar.Maximum = Math.Max(1, item.Count);
				for (int i = 0; i < item.Count; i++)
				{
					if (item.IsEmpty(i))
						continue;
					DateTime t = new DateTime(item.GetOpenTime(i));
					MSFLPriceRecord_struct rec = new MSFLPriceRecord_struct();
					rec.lDate = t.Year * 10000 + t.Month * 100 + t.Day;
					rec.lTime = t.Hour * 10000000 + t.Minute * 100000 + t.Second * 1000;
					rec.fOpen = (float)item.GetOpen(i);
					rec.fHigh = (float)item.GetHigh(i);
					rec.fLow = (float)item.GetLow(i);
					rec.fClose = (float)item.GetClose(i);
					rec.fVolume = item.GetVolume(i);
					rec.wDataAvailable = FlagAllFields;
					MsflNative.MSFL1_InsertDataRec(info.hSecurity, ref rec);
					progressBar.Value = i + 1;
				}
				MsflNative.MSFL1_UnlockSecurity(info.hSecurity);
				MsflNative.MSFL1_CloseDirectory(dir);
				progressPanel.Text = " " + Resources.getResource("ms_export.done");
				if (startMetastockCheckBox.Checked)
					Process.Start(dirPathTextBox.Text);
			}
			catch (Exception ex)
			{
				// Without the MetaStock library (a Windows DLL) nothing is written.
				progressPanel.Text = " " + ex.Message;
			}
			finally
			{
				if (initialized)
				{
					try { MsflNative.MSFL1_Shutdown(); } catch { }
				}
			}
		}

		/// <summary>Date, time, open, high, low, close and volume are present.</summary>
		private const ushort FlagAllFields = Alerts.FlagMasks.FlagOne | Alerts.FlagMasks.FlagTwo | Alerts.FlagMasks.FlagFour | Alerts.FlagMasks.FlagEight | Alerts.FlagMasks.FlagSixteen | Alerts.FlagMasks.FlagThirtyTwo | Alerts.FlagMasks.FlagSixtyFour;
	}
}
