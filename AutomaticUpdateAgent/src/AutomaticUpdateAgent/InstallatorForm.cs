/*
 * Runs an update download or an installation on a background thread while a small window shows its
 * stage and progress. The constructor subscribes to the manager's Progress event. Once the form is
 * shown, Work calls Install or DownloadUpdate, stores the outcome in Result and closes the form
 * through Finish. Progress callbacks arrive on the worker thread, and BeginInvoke hands them to
 * the UI thread. Closing the window or pressing the button only asks the manager to interrupt; the
 * form really closes when the work returns.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PinkieControls;

namespace AutomaticUpdateAgent
{
    /// <summary>
    /// Shows the progress of a download (update) or of an installation and lets the user stop it;
    /// Result holds the outcome once the form has closed.
    /// </summary>
    public class InstallatorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used only to hand Finish over to the UI thread through BeginInvoke.
        /// </summary>
        public delegate void EmptyHandler();

        private UpdateManager updateManager;
        private bool install;
        /// <summary>
        /// Finish sets this on the UI thread just before it closes the form; until then
        /// OnFormClosing refuses every close.
        /// </summary>
        private bool finished = false;
        /// <summary>
        /// Starts at -1 so that the first percentage reported, even 0, always reaches the window.
        /// </summary>
        private int shownPercent = -1;
        /// <summary>
        /// The caller reads this after the form closes; Work overwrites the default with the
        /// manager's result.
        /// </summary>
        public ErrorCodes Result = ErrorCodes.ERR_CANNOT_START_UPDATE;

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private PinkieControls.ButtonXP button1;

        private System.ComponentModel.Container components = null;

        public InstallatorForm(UpdateManager updateManager, bool install)
        {
            InitializeComponent();
            this.updateManager = updateManager;
            this.install = install;
            button1.Text = Resouce.GetString("Cancel");
            label1.Text = Resouce.GetString(install ? "Installing" : "Downloading");
            // The handler is called on whatever thread raises Progress, which here is the worker
            // thread started in OnShown.
            updateManager.Progress += new UpdProgressDelegate(updateManager_Progress);
            updateManager.FileDownloader.Owner = this;
        }

        public Image Logo
        {
            set
            {
                // A null image is ignored, so the picture box keeps the image it already has.
                if (value != null)
                    pictureBox1.Image = value;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The thread starts here, not in the constructor, so that the window handle exists
            // when the worker calls BeginInvoke. As a background thread it does not keep the
            // process alive on its own.
            Thread thread = new Thread(new ThreadStart(Work));
            thread.IsBackground = true;
            thread.Start();
        }

        private void Work()
        {
            // Runs on the worker thread, so the form stays responsive while the download or
            // installation blocks.
            Result = install ? updateManager.Install() : updateManager.DownloadUpdate();
            UpdateManager.Log("Result: " + Result);
            Finish();
        }

        private void Finish()
        {
            if (InvokeRequired)
            {
                // Runs Finish again on the UI thread; the worker does not wait for the form to
                // close.
                BeginInvoke(new EmptyHandler(Finish));
                return;
            }
            // This must be set before Close, or OnFormClosing would cancel the close and interrupt
            // again.
            finished = true;
            Close();
        }

        private void updateManager_Progress(UpdateManager sender, Stages stage, params object[] args)
        {
            if (InvokeRequired)
            {
                if (stage == Stages.STAGE_DOWNLOADING)
                {
                    // The downloader reports every block it reads; only a new percentage reaches the window.
                    long size = (long)args[1];
                    // Example: 500000 of 2000000 bytes gives 500000 * 100 / 2000000 = 25. The cap
                    // keeps the value at 100 or below, and an unknown size of 0 gives 0.
                    int percent = size > 0 ? (int)Math.Min(100, (long)args[0] * 100 / size) : 0;
                    if (percent == shownPercent)
                        return;
                    shownPercent = percent;
                }
                // The three arguments are packed into one array so that BeginInvoke calls this
                // handler again with the same parameters, this time on the UI thread.
                BeginInvoke(new UpdProgressDelegate(updateManager_Progress), new object[] { sender, stage, args });
                return;
            }
            switch (stage)
            {
                case Stages.STAGE_DOWNLOADING:
                    // Uses the last percentage the worker stored instead of working it out again
                    // from args.
                    progressBar1.Value = shownPercent;
                    break;
                case Stages.STAGE_COPYING_FILES:
                    // For this stage args[1] is the name of the file being copied.
                    label1.Text = Resouce.GetString(stage.ToString()) + " " + args[1];
                    break;
                default:
                    label1.Text = Resouce.GetString(stage.ToString());
                    break;
            }
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // The button is disabled so that more clicks do not interrupt again; the form stays
            // open until the work returns.
            button1.Enabled = false;
            updateManager.Interrupt();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window while the work runs stops it; the form closes when it has ended.
            if (!finished)
            {
                e.Cancel = true;
                button1_Click(this, EventArgs.Empty);
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button1 = new PinkieControls.ButtonXP();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(65, 56);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(90, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 26);
            this.label1.TabIndex = 1;
            this.label1.Text = "label1";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(90, 44);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 18);
            this.progressBar1.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
            this.button1.DefaultScheme = true;
            this.button1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.button1.Hint = "";
            this.button1.Location = new System.Drawing.Point(315, 74);
            this.button1.Name = "button1";
            this.button1.Scheme = PinkieControls.ButtonXP.Schemes.Blue;
            this.button1.Size = new System.Drawing.Size(75, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "button1";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // InstallatorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(404, 108);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "InstallatorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Update manager";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
