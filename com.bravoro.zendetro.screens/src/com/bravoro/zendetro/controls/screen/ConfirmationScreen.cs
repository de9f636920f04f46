/*
 * Shows a small borderless ticket window with a localized title and a two-column list of name and
 * value rows, or a single message in message mode. A static Show or ShowMessage call builds the
 * form, fills it through Populate or MessageMode, places it with a cascading offset and registers
 * it in the shared openScreens list. That list drives placement and the close-same, close-all and
 * close-and-show-next menu commands, and FormClosed keeps it current. Mouse handlers on most child
 * controls bring the window forward, close it on double-click and let it be dragged.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;

namespace com.bravoro.zendetro.controls.screen {
	public class ConfirmationScreen : Form {
		/// <summary>
		/// Every visible child gets the same drag, activate and close handlers, so a press anywhere
		/// on the window moves it. The message label gets no double-click handler, so
		/// double-clicking the message text does not close the form.
		/// </summary>
		public ConfirmationScreen() {
			InitializeComponent();
			showNextTimeCheckBox.Text = Resources.getResource("general.showAlertBox");

			SuspendLayout();

			// Layout is suspended so the docked title strip and its settings take effect in one
			// pass.
			titleToolStrip = new TitleToolStrip((Form)this, false, true, false);

			titleToolStrip.Icon = this.Icon;
			titleToolStrip.Caption = Text;
			titleToolStrip.EnableWindowMode = false;
			titleToolStrip.EnableViewMode = false;

			titleToolStrip.Dock = DockStyle.Top;


			Controls.Add(titleToolStrip);
			// Sending the top-docked strip to the back makes it dock first, so it sits above
			// mainPanel.
			titleToolStrip.SendToBack();

			ResumeLayout(false);

			captionLabel.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			captionLabel.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			captionLabel.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			headerPanel.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			headerPanel.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			headerPanel.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			bottomPanel.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			bottomPanel.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			bottomPanel.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			contentPanel.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			contentPanel.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			contentPanel.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			controlsTable.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			controlsTable.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			controlsTable.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			captionImage.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			captionImage.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			captionImage.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			mainPanel.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			mainPanel.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
			mainPanel.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

			messageLabel.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
			messageLabel.MouseMove += new MouseEventHandler(mainPanel_MouseMove);


			closeSameMI.Text = Resources.getResource("reportPanel.closeSame");
			closeAllMI.Text = Resources.getResource("reportPanel.closeAll");
			closeShowNextMI.Text = Resources.getResource("reportPanel.closeShowNext");
		}

		private TitleToolStrip titleToolStrip;

		/// <summary>
		/// Set to false only when the raw title key is found in negativeTitles. It is checked by
		/// Populate, which then uses the negative caption image and red text.
		/// </summary>
		private bool isPositive = true;

		private List<string> negativeTitles = new List<string>();

		/// <summary>
		/// Kept for the copy and save buttons. It stays null in message mode, which makes save
		/// return early.
		/// </summary>
		private string[][] reportData;

		private bool allowCheckBox = true;

		private bool isMessageMode = false;

		/// <summary>
		/// X and Y start position of the first window. getOffset moves it right in steps of 20
		/// while the spot is taken.
		/// </summary>
		private static int startOffset = 300;

		/// <summary>
		/// Passes the title text to closeIfSameText, because List.RemoveAll only hands the
		/// predicate the item.
		/// </summary>
		private string closeSameText = "";

		/// <summary>
		/// Shared by all instances: every window opened through Show or ShowMessage, in opening
		/// order.
		/// </summary>
		private static List<ConfirmationScreen> openScreens = new List<ConfirmationScreen>();

		private System.ComponentModel.IContainer components;
		private Button closeButton;
		private Label captionLabel;
		private CheckBox showNextTimeCheckBox;
		private PictureBox captionImage;
		private Panel contentPanel;
		private TableLayoutPanel controlsTable;
		private AdvancedPanel mainPanel;
		private Panel bottomPanel;
		private Panel headerPanel;
		private Button closeSubButton;
		private ContextMenuStrip closeContextMenuStrip;
		private ToolStripMenuItem closeShowNextMI;
		private ToolStripMenuItem closeSameMI;
		private ToolStripMenuItem closeAllMI;
		private PictureBox captionImageNegative;
		private Panel buttonsPanel;
		private PictureBox copyButton;
		private PictureBox printButton;
		private PictureBox saveButton;
		private ToolTip toolTip;
		private WebBrowser browser;
		private Label messageLabel;
		private PictureBox smallBackgroundImage;

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		public const int WM_NCLBUTTONDOWN = 0xA1;

		public const int HT_CAPTION = 0x2;

		public const int WM_ENTERSIZEMOVE = 0x0231;

		/// <summary>
		/// The hit-test message returns without default processing, so the window gets no system
		/// caption or border hits. Moving is done by the mouse handlers, which send a caption press
		/// themselves.
		/// </summary>
		protected override void WndProc(ref Message m) {
			if(m.Msg == 0x84)//WM_NCHITTEST -> When the mouse cursor is within the window.
				return;
			base.WndProc(ref m);
		}

		/// <summary>
		/// When true, the box is checked, which raises CheckedChanged and sets the global
		/// ShowReports setting if the box was unchecked. The close button is narrowed to 82 to make
		/// room. When false, the box is hidden and the button widens to 94.
		/// </summary>
		public bool AllowCheckBox {
			get { return allowCheckBox; }
			set {
				allowCheckBox = value;
				if(allowCheckBox) {
					this.showNextTimeCheckBox.Checked = true;
					closeButton.Width = 82;
				} else {
					closeButton.Width = 94;
				}
				showNextTimeCheckBox.Visible = allowCheckBox;
			}
		}

		/// <summary>
		/// Clears some bits from the base window style and replaces the extended style entirely, so
		/// any extended bits set by the base class are dropped.
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams result = base.CreateParams;

				result.Style = result.Style & ~0x00c00000;
				result.ExStyle = 0x40000;

				return result;
			}
		}

		/// <summary>
		/// data must be non-null, and each row needs at least two entries, key and raw value. Keys
		/// are resource names shown with a trailing colon. Rows go into the table in order, one
		/// auto-sized row per entry.
		/// </summary>
		public void Populate(string title, object time, string[][] data, SessionSettings sesSettings, BaseDataCache dataCache) {
			reportData = data;
			if(negativeTitles.Contains(title)) {
				isPositive = false;
			}

			title = Resources.getResource(title);
			captionLabel.Text = title;
			Text = title;
			if(!isPositive) {
				this.captionImage.Visible = false;
				this.captionImageNegative.Visible = true;
				this.captionLabel.ForeColor = Color.FromArgb(192, 0, 0);
			}

			controlsTable.SuspendLayout();
			controlsTable.Controls.Clear();
			controlsTable.RowCount = 0;
			controlsTable.RowStyles.Clear();

			Label label;
			string val = null;
			for(int i = 0; i < data.Length; i++) {
				controlsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

				label = new Label();
				label.Text = Resources.getResource(data[i][0]) + ":";
				label.Font = new Font("Tahoma", 11f, FontStyle.Bold, GraphicsUnit.Pixel);
				label.ForeColor = Color.FromArgb(64, 64, 64);
				label.TextAlign = ContentAlignment.TopLeft;
				label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				label.Padding = new Padding(0, 0, 0, 0);
				label.Margin = new Padding(3, 2, 3, 1);
				label.AutoSize = true;
				controlsTable.Controls.Add(label);
				// Each row adds one RowStyle, so Count - 1 is the row index of the current entry.
				controlsTable.SetCellPosition(label, new TableLayoutPanelCellPosition(0, (controlsTable.RowStyles.Count - 1)));

				label.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
				label.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
				label.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);

				label = new Label();
				string val2 = data[i][1];
				// The Time row ignores its own text and shows the time argument, converted to
				// local time, or the current time if that argument is not a DateTime.
				if(data[i][0] == "Time") {
					if(time != null && time is DateTime) {
						val2 = String.Format("{0:yyyy:MM:dd HH:mm:ss:fff}", Utils.getLocalTime((DateTime)time, sesSettings, dataCache));
					} else {
						val2 = DateTime.Now.ToString();
					}
				} else if(data[i][0] == "Amount") {
					double am = 0d;
					if(double.TryParse(data[i][1], out am)) {
						if(val != null) {
							IInstrument inst = BaseApplication.App.MultiDataCache.getInstrumentByName(val);
							if(inst != null) {
								if(BaseApplication.App.Settings.ShowLots) {
									am = am / inst.LotSize;
									val2 = am.ToString();
								} else {
									val2 = am.ToString("N0");
								}
							} else {
								val2 = am.ToString("N0");
							}
						} else {
							val2 = am.ToString("N0");
						}
					}
				} else if(data[i][0] == "Instrument") {
					val = data[i][1];
				}
				label.Text = val2;

				label.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
				label.ForeColor = Color.FromArgb(40, 40, 40);
				label.TextAlign = ContentAlignment.MiddleLeft;
				label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				label.AutoSize = true;
				label.Padding = new Padding(0, 0, 0, 3);
				label.Margin = new Padding(3, 2, 3, 1);
				controlsTable.Controls.Add(label);
				controlsTable.SetCellPosition(label, new TableLayoutPanelCellPosition(1, (controlsTable.RowStyles.Count - 1)));

				label.MouseDown += new MouseEventHandler(mainPanel_MouseDown);
				label.MouseMove += new MouseEventHandler(mainPanel_MouseMove);
				label.MouseDoubleClick += new MouseEventHandler(mainPanel_MouseDoubleClick);
			}


			// A final 1-pixel row holding a blank label closes the table after the data rows.
			controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 1f));
			Label dummy = new Label();
			dummy.Text = " ";
			controlsTable.Controls.Add(dummy);
			controlsTable.SetCellPosition(dummy, new TableLayoutPanelCellPosition(0, (controlsTable.RowStyles.Count - 1)));

			controlsTable.ResumeLayout();

			// Fixes the form height to the laid-out content plus 30. Setting both minimum and
			// maximum to that size stops resizing.
			this.Height = bottomPanel.Bottom + 30;
			this.MinimumSize = Size;
			this.MaximumSize = Size;

			string displayText;
			// The hidden browser holds the report HTML for print and save. If building it throws,
			// the error is swallowed and those buttons work on an empty document.
			try {
				displayText = ReportViewPanel.GetReportHtml(captionLabel.Text, reportData);
				this.browser.DocumentText = displayText.ToString();
			} catch {
			}
		}

		private void contentPanel_Paint(object sender, PaintEventArgs a) {}

		/// <summary>
		/// The form is populated before placement, so its final height is known when SetBounds
		/// runs.
		/// </summary>
		public static ConfirmationScreen Show(string title, object time, string[][] data, SessionSettings sesSettings, BaseDataCache dataCache, bool showCheckBox) {
			ConfirmationScreen cs = new ConfirmationScreen();
			cs.Populate(title, time, data, sesSettings, dataCache);

			int xx = getOffset();
			int yy = xx;
			Rectangle screenRectangle = Screen.PrimaryScreen.WorkingArea;
			int scrWidth = screenRectangle.Width;
			int scrHeight = screenRectangle.Height;

			// The window is pulled back inside the primary working area, assuming a 350 by 270
			// footprint. For example, the offset 300 on a working area 500 high gives y = 230.
			if((xx + 350) > scrWidth) {
				xx = scrWidth - 350;
			}
			if((yy + 270) > scrHeight) {
				yy = scrHeight - 270;
			}


			cs.SetBounds(xx, yy, cs.Width, cs.Height);
			// The form is registered before it is shown, so a later getOffset call sees its X
			// position.
			ConfirmationScreen.openScreens.Add(cs);
			cs.FormClosed += new FormClosedEventHandler(Form_FormClosed);

			cs.AllowCheckBox = showCheckBox;

			cs.Show();
			cs.BringToFront();

			return cs;
		}

		public static ConfirmationScreen Show(string title, object time, string[][] data, SessionSettings sesSettings, BaseDataCache dataCache) {
			return Show(title, time, data, sesSettings, dataCache, true);
		}

		/// <summary>
		/// Switches the form to a single-message layout. The caption always uses the negative image
		/// and a red-orange colour, print, save and the checkbox are hidden, and the table is
		/// removed so only the message label sizes the content.
		/// </summary>
		public void MessageMode(string title, string text) {
			isMessageMode = true;
			if(negativeTitles.Contains(title)) {
				isPositive = false;
			}

			title = Resources.getResource(title);
			captionLabel.Text = title;
			Text = title;

			contentPanel.BackgroundImage = smallBackgroundImage.Image;

			this.captionImage.Visible = false;
			this.captionImageNegative.Visible = true;
			this.captionLabel.ForeColor = Color.FromArgb(224, 49, 03);
			this.printButton.Visible = false;
			this.saveButton.Visible = false;
			this.AllowCheckBox = false;
			this.controlsTable.Visible = false;
			messageLabel.Text = text;
			messageLabel.Visible = true;
			contentPanel.Controls.Remove(controlsTable);
			this.Height = bottomPanel.Bottom + 30;
			this.MinimumSize = Size;
			this.MaximumSize = Size;
		}

		public static ConfirmationScreen ShowMessage(string title, string text) {
			ConfirmationScreen cs = new ConfirmationScreen();
			cs.MessageMode(title, text);

			int xx = getOffset();
			int yy = xx;
			Rectangle screenRectangle = Screen.PrimaryScreen.WorkingArea;
			int scrWidth = screenRectangle.Width;
			int scrHeight = screenRectangle.Height;

			if((xx + 350) > scrWidth) {
				xx = scrWidth - 350;
			}

			if((yy + 270) > scrHeight) {
				yy = scrHeight - 270;
			}

			cs.SetBounds(xx, yy, cs.Width, cs.Height);
			ConfirmationScreen.openScreens.Add(cs);
			cs.FormClosed += new FormClosedEventHandler(Form_FormClosed);
			cs.AllowCheckBox = false;


			cs.Show();
			cs.BringToFront();

			return cs;
		}

		private void closeButton_Click(object sender, EventArgs e) {
			Close();
		}

		/// <summary>
		/// Tries 300, 320, 340 and so on, until no open window has exactly that X. For example,
		/// with windows at X 300 and 320, the loop restarts twice and returns 340. Windows clamped
		/// to the screen edge keep their clamped X, so they only block that exact value.
		/// </summary>
		private static int getOffset() {
			int xx = ConfirmationScreen.startOffset;

			bool b = true;

			do {
				b = true;
				for(int i = 0; i < openScreens.Count; i++) {
					if(openScreens[i].Location.X == xx) {
						xx += 20;
						b = false;
						break;
					}
				}
				if(b) {
					return xx;
				}
			} while(!b);
			return xx;
		}

		/// <summary>
		/// Keeps openScreens in step with closed windows. Removing a fresh delegate works because
		/// delegates to the same static method compare equal.
		/// </summary>
		private static void Form_FormClosed(object sender, FormClosedEventArgs e) {
			if(!(sender is ConfirmationScreen)) {
				return;
			}

			if(openScreens.Contains((ConfirmationScreen)sender)) {
				openScreens.Remove((ConfirmationScreen)sender);
			}
			((ConfirmationScreen)sender).FormClosed -= new FormClosedEventHandler(Form_FormClosed);
		}

		/// <summary>
		/// Each handler is detached before Close, so closing does not remove items from the list
		/// while the loop indexes it. The list is cleared afterwards.
		/// </summary>
		public void ReportPanelsCloseAll() {
			for(int i = 0; i < openScreens.Count; i++) {
				openScreens[i].FormClosed -= new FormClosedEventHandler(ConfirmationScreen.Form_FormClosed);
				openScreens[i].Close();
			}
			openScreens.Clear();
		}

		/// <summary>
		/// The handler is detached before Close so Form_FormClosed does not change the list while
		/// RemoveAll is iterating. Returning true lets RemoveAll drop the entry.
		/// </summary>
		private bool closeIfSameText(ConfirmationScreen cs) {
			//Conditional function for Predicate

			if(cs.Text == closeSameText) {
				cs.FormClosed -= new FormClosedEventHandler(ConfirmationScreen.Form_FormClosed);
				cs.Close();
				return true;
			} else {
				return false;
			}
		}

		public void ReportPanelsCloseSame(string text) {
			closeSameText = text;
			openScreens.RemoveAll(closeIfSameText);
		}

		/// <summary>
		/// Close raises FormClosed, whose handler removes the window, so index then points at the
		/// following window. That window takes over the closed window's bounds. For example,
		/// closing B in [A,B,C] moves C into B's place. Closing C in [A,B] leaves index equal to
		/// Count, so B moves instead. Closing the only window moves nothing.
		/// </summary>
		public void ReportPanelsCloseShowNext(ConfirmationScreen panel) {
			if(panel == null) {
				return;
			}

			int index = openScreens.IndexOf(panel);
			if(index != -1) {
				Rectangle location = openScreens[index].Bounds;
				openScreens[index].Close();
				if(openScreens.Count > index) {
					openScreens[index].Bounds = location;
					openScreens[index].BringToFront();
				}
				if(openScreens.Count == index && openScreens.Count > 0) {
					openScreens[index - 1].Bounds = location;
					openScreens[index - 1].BringToFront();
				}
			}
		}

		/// <summary>
		/// Releasing capture lets the caption press sent from the move handler start a system
		/// window move.
		/// </summary>
		private void mainPanel_MouseDown(object sender, MouseEventArgs e) {
			BringToFront();
			Activate();
			((Control)sender).Capture = false;
		}

		/// <summary>
		/// While the left button is held, this fakes a left press on the caption, so Windows drags
		/// the borderless form.
		/// </summary>
		private void mainPanel_MouseMove(object sender, MouseEventArgs e) {
			if(e.Button == MouseButtons.Left) {
				SendMessage(this.Handle, ConfirmationScreen.WM_NCLBUTTONDOWN, ConfirmationScreen.HT_CAPTION, 0);
			}
		}

		private void mainPanel_MouseDoubleClick(object sender, MouseEventArgs e) {
			Close();
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			BringToFront();
			Activate();
			Capture = false;
		}

		protected override void OnMouseMove(MouseEventArgs mea) {
			if(mea.Button == MouseButtons.Left) {
				SendMessage(this.Handle, ConfirmationScreen.WM_NCLBUTTONDOWN, ConfirmationScreen.HT_CAPTION, 0);
			}
			base.OnMouseMove(mea);
		}

		private void closeShowNextMI_Click(object sender, EventArgs e) {
			ReportPanelsCloseShowNext(this);
		}

		private void closeSameMI_Click(object sender, EventArgs e) {
			ReportPanelsCloseSame(Text);
		}

		private void closeAllMI_Click(object sender, EventArgs e) {
			ReportPanelsCloseAll();
		}

		private void closeSubButton_Click(object sender, EventArgs e) {
			closeContextMenuStrip.Show(this.closeSubButton, 0, 0);
		}

		private void showNextTimeCheckBox_CheckedChanged(object sender, EventArgs e) {
			BaseApplication.App.Settings.ShowReports = ((CheckBox)sender).Checked;
		}

		private void printButton_Click(object sender, EventArgs e) {
			browser.ShowPrintPreviewDialog();
		}

		/// <summary>
		/// The browser's HTML is written with the system default encoding. The window title is the
		/// suggested file name.
		/// </summary>
		private void saveButton_Click(object sender, EventArgs e) {
			if(reportData == null) {
				return;
			}
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.DefaultExt = "htm";
			sfd.Filter = "HTM files(*.htm)|*.htm|All files(*.*)|*.*";
			sfd.FileName = this.Text;
			if(sfd.ShowDialog() == DialogResult.OK) {
				File.WriteAllText(sfd.FileName, this.browser.DocumentText, Encoding.Default);

				MessageBox.Show("Data was exported sucessfully.", this.Text);
			}
		}

		/// <summary>
		/// In report mode, the copied text uses the raw keys and values from reportData, not the
		/// localized labels or formatted amounts. For example, a row comes out as "Amount:
		/// 250000".
		/// </summary>
		private void copyButton_Click(object sender, EventArgs e) {
			String text = "";
			if(isMessageMode) {
				text = messageLabel.Text;
			} else {
				if(reportData == null) {
					return;
				}
				text = captionLabel.Text + "\r\n\r\n";
				for(int i = 0; i < reportData.Length; i++) {
					text += reportData[i][0] + ":    " + reportData[i][1] + "\r\n";
				}
			}
			System.Windows.Forms.Clipboard.SetText(text, System.Windows.Forms.TextDataFormat.Text);
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the control tree. mainPanel stacks the header, content and bottom panels, each
		/// docked at the top. The bottom panel holds the hidden browser used for print and save.
		/// smallBackgroundImage stays hidden and only supplies the background for message mode.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmationScreen));
			this.closeContextMenuStrip = new ContextMenuStrip(this.components);
			this.closeShowNextMI = new ToolStripMenuItem();
			this.closeSameMI = new ToolStripMenuItem();
			this.closeAllMI = new ToolStripMenuItem();
			this.toolTip = new ToolTip(this.components);
			this.smallBackgroundImage = new PictureBox();
			this.mainPanel = new AdvancedPanel();
			this.bottomPanel = new Panel();
			this.closeButton = new Button();
			this.browser = new WebBrowser();
			this.closeSubButton = new Button();
			this.showNextTimeCheckBox = new CheckBox();
			this.contentPanel = new Panel();
			this.controlsTable = new TableLayoutPanel();
			this.messageLabel = new Label();
			this.headerPanel = new Panel();
			this.buttonsPanel = new Panel();
			this.copyButton = new PictureBox();
			this.printButton = new PictureBox();
			this.saveButton = new PictureBox();
			this.captionLabel = new Label();
			this.captionImageNegative = new PictureBox();
			this.captionImage = new PictureBox();
			this.closeContextMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.smallBackgroundImage)).BeginInit();
			this.mainPanel.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.contentPanel.SuspendLayout();
			this.headerPanel.SuspendLayout();
			this.buttonsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.copyButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.printButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.saveButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.captionImageNegative)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.captionImage)).BeginInit();
			this.SuspendLayout();

			// closeContextMenuStrip
			this.closeContextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.closeShowNextMI,
				this.closeSameMI,
				this.closeAllMI});
			this.closeContextMenuStrip.Name = "closeContextMenuStrip";
			this.closeContextMenuStrip.Size = new Size(188, 70);

			// closeShowNextMI
			this.closeShowNextMI.Name = "closeShowNextMI";
			this.closeShowNextMI.Size = new Size(187, 22);
			this.closeShowNextMI.Text = "Close and Show Next";
			this.closeShowNextMI.Click += new EventHandler(this.closeShowNextMI_Click);

			// closeSameMI
			this.closeSameMI.Name = "closeSameMI";
			this.closeSameMI.Size = new Size(187, 22);
			this.closeSameMI.Text = "Close Same";
			this.closeSameMI.Click += new EventHandler(this.closeSameMI_Click);

			// closeAllMI
			this.closeAllMI.Name = "closeAllMI";
			this.closeAllMI.Size = new Size(187, 22);
			this.closeAllMI.Text = "Close All";
			this.closeAllMI.Click += new EventHandler(this.closeAllMI_Click);

			// smallBackgroundImage
			this.smallBackgroundImage.Image = ((Image)(resources.GetObject("smallFon.Image")));
			this.smallBackgroundImage.Location = new Point(0, 321);
			this.smallBackgroundImage.Name = "smallFon";
			this.smallBackgroundImage.Size = new Size(336, 129);
			this.smallBackgroundImage.TabIndex = 27;
			this.smallBackgroundImage.TabStop = false;
			this.smallBackgroundImage.Visible = false;

			// mainPanel
			this.mainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.mainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainPanel.BackColor = Color.FromArgb(249, 255, 255);
			this.mainPanel.BorderColor = Color.Empty;
			this.mainPanel.Controls.Add(this.bottomPanel);
			this.mainPanel.Controls.Add(this.contentPanel);
			this.mainPanel.Controls.Add(this.headerPanel);
			this.mainPanel.Cursor = Cursors.Hand;
			this.mainPanel.Location = new Point(-2, 19);
			this.mainPanel.MinimumSize = new Size(275, 0);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Padding = new Padding(12, 2, 12, 2);
			this.mainPanel.Size = new Size(346, 532);
			this.mainPanel.TabIndex = 26;

			// bottomPanel
			this.bottomPanel.BackColor = Color.Transparent;
			this.bottomPanel.Controls.Add(this.closeButton);
			this.bottomPanel.Controls.Add(this.browser);
			this.bottomPanel.Controls.Add(this.closeSubButton);
			this.bottomPanel.Controls.Add(this.showNextTimeCheckBox);
			this.bottomPanel.Dock = DockStyle.Top;
			this.bottomPanel.Location = new Point(12, 102);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new Size(322, 44);
			this.bottomPanel.TabIndex = 28;

			// closeButton
			this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.closeButton.Cursor = Cursors.Default;
			this.closeButton.Location = new Point(226, 15);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new Size(82, 24);
			this.closeButton.TabIndex = 24;
			this.closeButton.Text = "Close";
			this.toolTip.SetToolTip(this.closeButton, "Close ticket");
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new EventHandler(this.closeButton_Click);

			// browser
			this.browser.Location = new Point(118, 7);
			this.browser.MinimumSize = new Size(20, 20);
			this.browser.Name = "browser";
			this.browser.Size = new Size(112, 26);
			this.browser.TabIndex = 27;
			this.browser.Visible = false;

			// closeSubButton
			this.closeSubButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.closeSubButton.Cursor = Cursors.Default;
			this.closeSubButton.Location = new Point(307, 15);
			this.closeSubButton.Name = "closeSubButton";
			this.closeSubButton.Padding = new Padding(1, 0, 0, 0);
			this.closeSubButton.Size = new Size(14, 24);
			this.closeSubButton.TabIndex = 26;
			this.closeSubButton.Text = ">";
			this.closeSubButton.UseVisualStyleBackColor = true;
			this.closeSubButton.Click += new EventHandler(this.closeSubButton_Click);

			// showNextTimeCheckBox
			this.showNextTimeCheckBox.Location = new Point(5, 19);
			this.showNextTimeCheckBox.Name = "showNextTimeCheckBox";
			this.showNextTimeCheckBox.Size = new Size(157, 17);
			this.showNextTimeCheckBox.TabIndex = 25;
			this.showNextTimeCheckBox.Text = "Show next time";
			this.showNextTimeCheckBox.UseVisualStyleBackColor = true;
			this.showNextTimeCheckBox.CheckedChanged += new EventHandler(this.showNextTimeCheckBox_CheckedChanged);

			// contentPanel
			this.contentPanel.AutoSize = true;
			this.contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.contentPanel.BackColor = Color.White;
			this.contentPanel.BackgroundImage = ((Image)(resources.GetObject("panel1.BackgroundImage")));
			this.contentPanel.BackgroundImageLayout = ImageLayout.Stretch;
			this.contentPanel.Controls.Add(this.controlsTable);
			this.contentPanel.Controls.Add(this.messageLabel);
			this.contentPanel.Dock = DockStyle.Top;
			this.contentPanel.Location = new Point(12, 32);
			this.contentPanel.Margin = new Padding(10, 3, 3, 3);
			this.contentPanel.Name = "panel1";
			this.contentPanel.Padding = new Padding(5, 10, 5, 8);
			this.contentPanel.Size = new Size(322, 70);
			this.contentPanel.TabIndex = 21;
			this.contentPanel.Paint += new PaintEventHandler(this.contentPanel_Paint);

			// controlsTable
			this.controlsTable.AutoSize = true;
			this.controlsTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.controlsTable.BackColor = Color.Transparent;
			this.controlsTable.ColumnCount = 2;
			this.controlsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45.71429f));
			this.controlsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 54.28571f));
			this.controlsTable.Location = new Point(8, 9);
			this.controlsTable.MaximumSize = new Size(305, 1000);
			this.controlsTable.MinimumSize = new Size(305, 0);
			this.controlsTable.Name = "controlsTable";
			this.controlsTable.RowCount = 1;
			this.controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.controlsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.controlsTable.Size = new Size(305, 20);
			this.controlsTable.TabIndex = 0;

			// messageLabel
			this.messageLabel.AutoSize = true;
			this.messageLabel.BackColor = Color.Transparent;
			this.messageLabel.Font = new Font("Tahoma", 9f);
			this.messageLabel.ForeColor = Color.FromArgb(64, 64, 64);
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.MaximumSize = new Size(310, 0);
			this.messageLabel.MinimumSize = new Size(310, 50);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.RightToLeft = RightToLeft.No;
			this.messageLabel.Size = new Size(310, 50);
			this.messageLabel.TabIndex = 1;
			this.messageLabel.Text = "sdfs sdfs";
			this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.messageLabel.Visible = false;

			// headerPanel
			this.headerPanel.BackColor = Color.Transparent;
			this.headerPanel.Controls.Add(this.buttonsPanel);
			this.headerPanel.Controls.Add(this.captionLabel);
			this.headerPanel.Controls.Add(this.captionImageNegative);
			this.headerPanel.Controls.Add(this.captionImage);
			this.headerPanel.Dock = DockStyle.Top;
			this.headerPanel.Location = new Point(12, 2);
			this.headerPanel.Name = "headerPanel";
			this.headerPanel.Size = new Size(322, 30);
			this.headerPanel.TabIndex = 26;

			// buttonsPanel
			this.buttonsPanel.Controls.Add(this.copyButton);
			this.buttonsPanel.Controls.Add(this.printButton);
			this.buttonsPanel.Controls.Add(this.saveButton);
			this.buttonsPanel.Dock = DockStyle.Right;
			this.buttonsPanel.Location = new Point(231, 0);
			this.buttonsPanel.Name = "panel5";
			this.buttonsPanel.Size = new Size(91, 30);
			this.buttonsPanel.TabIndex = 34;

			// copyButton
			this.copyButton.Cursor = Cursors.Hand;
			this.copyButton.Image = ((Image)(resources.GetObject("copyButton.Image")));
			this.copyButton.Location = new Point(67, 6);
			this.copyButton.Name = "copyButton";
			this.copyButton.Size = new Size(20, 20);
			this.copyButton.SizeMode = PictureBoxSizeMode.StretchImage;
			this.copyButton.TabIndex = 22;
			this.copyButton.TabStop = false;
			this.toolTip.SetToolTip(this.copyButton, "Copy ticket to clipboard");
			this.copyButton.Click += new EventHandler(this.copyButton_Click);

			// printButton
			this.printButton.Cursor = Cursors.Hand;
			this.printButton.Image = ((Image)(resources.GetObject("printButton.Image")));
			this.printButton.Location = new Point(22, 6);
			this.printButton.Name = "printButton";
			this.printButton.Size = new Size(19, 19);
			this.printButton.SizeMode = PictureBoxSizeMode.StretchImage;
			this.printButton.TabIndex = 24;
			this.printButton.TabStop = false;
			this.toolTip.SetToolTip(this.printButton, "Print ticket");
			this.printButton.Click += new EventHandler(this.printButton_Click);

			// saveButton
			this.saveButton.Cursor = Cursors.Hand;
			this.saveButton.Image = ((Image)(resources.GetObject("saveButton.Image")));
			this.saveButton.Location = new Point(45, 6);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new Size(19, 19);
			this.saveButton.SizeMode = PictureBoxSizeMode.StretchImage;
			this.saveButton.TabIndex = 23;
			this.saveButton.TabStop = false;
			this.toolTip.SetToolTip(this.saveButton, "Save ticket to a file");
			this.saveButton.Click += new EventHandler(this.saveButton_Click);

			// captionLabel
			this.captionLabel.AutoEllipsis = true;
			this.captionLabel.BackColor = Color.Transparent;
			this.captionLabel.Cursor = Cursors.Hand;
			this.captionLabel.Font = new Font("Tahoma", 9.75f, FontStyle.Bold);
			this.captionLabel.ForeColor = Color.FromArgb(80, 120, 160);
			this.captionLabel.Location = new Point(24, 8);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new Size(212, 18);
			this.captionLabel.TabIndex = 22;
			this.captionLabel.Text = "Position closed removed";

			// captionImageNegative
			this.captionImageNegative.Image = ((Image)(resources.GetObject("captionImageNegative.Image")));
			this.captionImageNegative.Location = new Point(3, 7);
			this.captionImageNegative.Name = "captionImageNegative";
			this.captionImageNegative.Size = new Size(19, 18);
			this.captionImageNegative.SizeMode = PictureBoxSizeMode.StretchImage;
			this.captionImageNegative.TabIndex = 24;
			this.captionImageNegative.TabStop = false;
			this.captionImageNegative.Visible = false;

			// captionImage
			this.captionImage.Image = ((Image)(resources.GetObject("captionImage.Image")));
			this.captionImage.Location = new Point(3, 6);
			this.captionImage.Name = "captionImage";
			this.captionImage.Size = new Size(19, 18);
			this.captionImage.SizeMode = PictureBoxSizeMode.StretchImage;
			this.captionImage.TabIndex = 23;
			this.captionImage.TabStop = false;

			// ConfirmationScreen
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(343, 550);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.smallBackgroundImage);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new Size(351, 1200);
			this.MinimumSize = new Size(346, 100);
			this.Name = "ConfirmationScreen";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Deal Ticket";
			this.closeContextMenuStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.smallBackgroundImage)).EndInit();
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			this.bottomPanel.ResumeLayout(false);
			this.contentPanel.ResumeLayout(false);
			this.contentPanel.PerformLayout();
			this.headerPanel.ResumeLayout(false);
			this.buttonsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.copyButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.printButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.saveButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.captionImageNegative)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.captionImage)).EndInit();
			this.ResumeLayout(false);
		}
	}

}
