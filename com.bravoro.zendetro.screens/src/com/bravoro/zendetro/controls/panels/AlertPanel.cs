using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// The window of the scripts' Alert() messages: each alert is added on top with its time, and
	/// the window is shown (created on the first alert) on the application's GUI thread.
	/// </summary>
	public class AlertPanel : Form
	{
		private static AlertPanel instance;
		private readonly ListBox list = new ListBox();

		private AlertPanel()
		{
			Text = Resources.getResource("Alerts");
			Size = new Size(420, 240);
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			list.Dock = DockStyle.Fill;
			list.HorizontalScrollbar = true;
			Controls.Add(list);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing only hides the window so the list of alerts is kept.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}

		/// <summary>The handler of PlatformExecution.AlertEvent.</summary>
		public static void AddAlert(BaseApplication app, string message)
		{
			Control invoker = app != null ? app.FMainGUIInvoker : null;
			if (invoker != null && invoker.InvokeRequired)
			{
				invoker.BeginInvoke(new PlatformExecutionAlert(AddAlert), app, message);
				return;
			}
			if (instance == null || instance.IsDisposed)
				instance = new AlertPanel();
			instance.list.Items.Insert(0, DateTime.Now.ToString("HH:mm:ss") + "  " + message);
			if (!instance.Visible)
				instance.Show();
			instance.BringToFront();
		}

		private delegate void PlatformExecutionAlert(BaseApplication app, string message);
	}
}
