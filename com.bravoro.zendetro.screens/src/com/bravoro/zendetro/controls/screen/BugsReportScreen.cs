/*
 * Lets the user send a bug report, feature request or question with a comment and up to three
 * screenshots. Clicking a slot's label or picture points activePictureBox at that slot, minimizes
 * the form and opens a screenshot form with SetPicture as its callback. SetPicture fills the slot
 * and restores the window, and UpdatePictures swaps the slot's add label for its remove icon. OK
 * rejects a report with no text and no images; otherwise it builds a subject from the chosen type
 * and the current time and hands text and images to Mailer.
 */
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;
using System.Drawing;

namespace com.bravoro.zendetro.controls.screen {
	public partial class BugsReportScreen : Form {
		public BugsReportScreen() {
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			Icon = Resources.getIcon("resources.Icon.ico");
			Text = Resources.getResource("mainMenu.help.bugReport");
			captionLabel.Text = Text;
			backgroundPanel1.w400 = true;
            // The designer items are replaced by localized strings in the same order, so indexes 0
            // to 2 still match the cases in typeCombo_SelectedIndexChanged.
            typeCombo.Items.Clear();
            typeCombo.Items.Add(Resources.getResource("mainMenu.help.bugReport"));
            typeCombo.Items.Add(Resources.getResource("mainMenu.help.featureRequest"));
            typeCombo.Items.Add(Resources.getResource("mainMenu.help.AskQuestion"));
            // After Clear the index is -1, so this change raises SelectedIndexChanged, which sets
            // the title and caption icon for the first type.
            typeCombo.SelectedIndex = 0;
		}

		public static void ShowScreen() {
			BugsReportScreen screen = new BugsReportScreen();
			screen.Show();
			screen.BringToFront();
		}

		private void TakeScreenshot() {
			// Minimizing moves this form out of the way of the screenshot; SetPicture restores it
			// once an image arrives.
			this.WindowState = FormWindowState.Minimized;
			ScreenShotForm.ShowScreen (new ScreenShotHandler (SetPicture));
		}

		public void SetPicture (Image im) {
			// With no slot chosen, the image is dropped and the window stays minimized.
			if (activePictureBox == null) return;
			activePictureBox.Image = im;
			if (this.WindowState==FormWindowState.Minimized)
				this.WindowState = FormWindowState.Normal;
			UpdatePictures();
		}

    private void cancelButton_Click(object sender, EventArgs a) {
			tip.SetToolTip (okButton, "");
			tip.SetToolTip (cancelButton, "");
			this.Close();
		}

    private void okButton_Click(object sender, EventArgs a) {
			tip.SetToolTip (okButton, "");
			tip.SetToolTip (cancelButton, "");
			// Only an exactly empty comment counts as empty here, so text made of spaces passes.
			if (pictureBox1.Image==null &&
					pictureBox2.Image==null &&
					pictureBox3.Image==null &&
					commentText.Text=="") {
				AdvancedMessageBox.ShowMessage ("You can not send empty report! Please, add comments.", "Bug Report", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				commentText.Focus ();
				return;
			}

			// The date and time use the current culture's short formats.
			string subject = typeCombo.Text+" "+DateTime.Now.ToShortDateString()+" "+DateTime.Now.ToShortTimeString();
			// пересылать картинки
			Image[] images = new Image[] { pictureBox1.Image, pictureBox2.Image, pictureBox3.Image };
			Mailer.SendBugReport (subject, commentText.Text, images);

			// The form is closed before the thank-you box is shown.
			this.Close();
			AdvancedMessageBox.ShowMessage ("Thank you for reporting!", "Bug Report", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// For each slot, exactly one of the add label and the remove icon is visible, depending on
		/// whether the slot holds an image.
		/// </summary>
		private void UpdatePictures () {
			picture1Label.Visible = pictureBox1.Image==null;
			picture2Label.Visible = pictureBox2.Image==null;
			picture3Label.Visible = pictureBox3.Image==null;
			clearPicture1.Visible = !picture1Label.Visible;
			clearPicture2.Visible = !picture2Label.Visible;
			clearPicture3.Visible = !picture3Label.Visible;
		}

		// клики из формы
    private void commentText_KeyDown(object sender, KeyEventArgs a) {
			if (a.KeyCode==Keys.Enter) commentText.Focus();
		}

    private void picture1Label_Click(object sender, EventArgs a) {
			 activePictureBox = pictureBox1;
			 TakeScreenshot();
		}

    private void picture2Label_Click(object sender, EventArgs a) {
			 activePictureBox = pictureBox2;
			 TakeScreenshot();
		}

    private void picture3Label_Click(object sender, EventArgs a) {
			 activePictureBox = pictureBox3;
			 TakeScreenshot();
		}

    private void clearPicture3_Click(object sender, EventArgs a) {
			pictureBox3.Image=null;
			UpdatePictures();
		}

    private void clearPicture2_Click(object sender, EventArgs a) {
			 pictureBox2.Image=null;
			 UpdatePictures();
		}

    private void clearPicture1_Click(object sender, EventArgs a) {
			 pictureBox1.Image=null;
			 UpdatePictures();
		}

    private void typeCombo_SelectedIndexChanged(object sender, EventArgs a) {
			// An index of -1 matches no case and leaves the title and icon unchanged.
			switch (typeCombo.SelectedIndex) {
				case 0:
            this.Text = (captionLabel.Text = Resources.getResource("mainMenu.help.bugReport"));
					exportCaptionImage.Image = captionImage1.Image;
					break;
				case 1:
            this.Text = (captionLabel.Text = Resources.getResource("mainMenu.help.featureRequest"));
					exportCaptionImage.Image = captionImage2.Image;
					break;
				case 2:
            this.Text = (captionLabel.Text = Resources.getResource("mainMenu.help.AskQuestion"));
					exportCaptionImage.Image = captionImage3.Image;
					break;
			}
		}

		/// <summary>
		/// Null until a slot is clicked, then it keeps the last chosen slot, so each later callback
		/// fills that slot.
		/// </summary>
		private PictureBox activePictureBox=null;
	}
}
