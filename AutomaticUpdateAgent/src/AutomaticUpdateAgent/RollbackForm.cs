/*
 * Shows a fixed dialog that lists restore items as checkboxes, with one button to start a rollback
 * and one to cancel or close. The form instance and the update manager are held in static fields,
 * and the static handlers reach the form through them. Progress reports tick items in the list,
 * and the final result closes the form or leaves it open. Both handlers may be called from worker
 * threads, so they re-enter themselves on the form's thread through Invoke.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using PinkieControls;

namespace AutomaticUpdateAgent
{
	public class RollbackForm : System.Windows.Forms.Form
	{
		private PinkieControls.ButtonXP button1;
		private System.Windows.Forms.CheckedListBox checkedListBox1;
		private System.Windows.Forms.Label label1;
		private PinkieControls.ButtonXP buttonXP1;

		private System.ComponentModel.Container components = null;

		public RollbackForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because the controls it relabels exist only from
			// then on.
			Localize();
		}

		private void Localize()
		{
			button1.Text = Resouce.GetString("Cancel");
			buttonXP1.Text = Resouce.GetString("Rollback");
			label1.Text = Resouce.GetString("Restore list");
		}

		private static void Callback(object state)
		{
		}

		public static void ShowRollCack(UpdateManager updMgr)
		{
			try
			{
			}
			catch(Exception)
			{
			}

		}

		public static void ShowRollCack(XmlNode xmlNode)
		{
			ShowRollCack(new UpdateManager(xmlNode, true));
		}

		public static void ShowResults(ErrorCodes result)
		{
			// Invoke calls this method again on the form's thread, where the else branch runs.
			if(FInstance.InvokeRequired)
			{
				ShowResultsDelegate d = new ShowResultsDelegate(ShowResults);
				FInstance.Invoke(d, new object[]{result});
			}
			else
			{
				if(result == ErrorCodes.ERR_OK)
				{
					FInstance.Close();
					// The key joins "restored" with the enum name, giving "restoredERR_OK".
					MessageBox.Show(Resouce.GetString("restored" + ErrorCodes.ERR_OK));
				}
				else
				{
					MessageBox.Show(Resouce.GetString(result.ToString()));
					// On failure the form stays open, rollback is hidden so it cannot be retried,
					// and the re-enabled button becomes the only way out.
					FInstance.button1.Text = Resouce.GetString("Close");
					FInstance.button1.Enabled = true;
					FInstance.buttonXP1.Visible = false;
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonXP1 = new PinkieControls.ButtonXP();
			this.button1 = new PinkieControls.ButtonXP();
			this.SuspendLayout();
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.BackColor = System.Drawing.SystemColors.Control;
			this.checkedListBox1.Location = new System.Drawing.Point(15, 25);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(469, 229);
			this.checkedListBox1.TabIndex = 13;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 13);
			this.label1.TabIndex = 14;
			this.label1.Text = "rollbackList";
			// 
			// buttonXP1
			// 
			this.buttonXP1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.buttonXP1.DefaultScheme = true;
			this.buttonXP1.DialogResult = System.Windows.Forms.DialogResult.None;
			this.buttonXP1.Hint = "";
			this.buttonXP1.Location = new System.Drawing.Point(302, 268);
			this.buttonXP1.Name = "buttonXP1";
			this.buttonXP1.Scheme = PinkieControls.ButtonXP.Schemes.Blue;
			this.buttonXP1.Size = new System.Drawing.Size(75, 24);
			this.buttonXP1.TabIndex = 12;
			this.buttonXP1.Text = "buttonXP1";
			this.buttonXP1.Click += new System.EventHandler(this.buttonXP1_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.button1.DefaultScheme = true;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.None;
			this.button1.Hint = "";
			this.button1.Location = new System.Drawing.Point(409, 268);
			this.button1.Name = "button1";
			this.button1.Scheme = PinkieControls.ButtonXP.Schemes.Blue;
			this.button1.Size = new System.Drawing.Size(75, 24);
			this.button1.TabIndex = 11;
			this.button1.Text = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// RollbackForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(505, 304);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkedListBox1);
			this.Controls.Add(this.buttonXP1);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RollbackForm";
			this.Text = "RollbackForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

        /// <summary>
        /// Both static handlers dereference this field, so it must be set before either of them
        /// runs.
        /// </summary>
        private static RollbackForm FInstance = null;
        private static UpdateManager FUpdMan;

        private static void FUpdMan_Progress(UpdateManager sender, Stages stage, params object[] args)
        {
            if(FInstance.InvokeRequired)
            {
                UpdProgressDelegate d = new UpdProgressDelegate(FUpdMan_Progress);
                FInstance.Invoke(d, new object[]{sender, stage, args});
            }
            else
            {
                switch(stage)
                {
                    case Stages.STAGE_COPYING_FROM_BACKUP:
                        // args[0] is the zero-based index of the list item to tick, so it must be
                        // below the item count.
                        FInstance.checkedListBox1.SetItemChecked((int)args[0], true);
                        FInstance.Refresh();
                        break;
                }
            }
        }

        private delegate void ShowResultsDelegate(ErrorCodes result);

        private void button1_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void buttonXP1_Click(object sender, System.EventArgs e)
        {
            // The cancel button stays disabled until the failure branch of ShowResults enables it
            // again.
            button1.Enabled = false;
            buttonXP1.Enabled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(Callback));
        }
	}
}
