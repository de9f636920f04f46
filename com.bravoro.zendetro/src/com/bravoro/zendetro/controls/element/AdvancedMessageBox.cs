/*
 * A message dialog whose static ShowMessage and ShowMessageNonModal helpers build the form, set
 * its buttons from a MessageBoxButtons value, and show it. Modal helpers return the DialogResult
 * from ShowDialog. The non-modal helpers return nothing; one of them passes the clicked button's
 * result to dialogResultHandler instead. When an instrument is given, the label text becomes a
 * template and the box listens for quotes, refilling the $market$buy and $market$sell placeholders
 * on each one. Unsubscribe relies on the instrument stored by Subscribe, so Subscribe must come
 * first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using IInstrument=com.bravoro.zendetro.cache.IInstrument;
using System.ComponentModel;
namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Message box dialog that can also listen for quotes and substitute live prices into its text
	/// while it is open.
	/// </summary>
	public class AdvancedMessageBox:Form,IQuoteListener
	{
		IContainer components;
		private Button okButton;
		private Button cancelButton;
		private Label textLabel;
		private CheckBox showNextTimeCheckBox;
		private Label captionLabel;
		private PictureBox captionImageNegative;
		private PictureBox questionImage;
		private PictureBox exclamationImage;
		private PictureBox simpleImage;
		private Panel panel2;
		private Panel panel3;
		private BackgroundPanel backgroundPanel1;
		/// <summary>
		/// Template text for newQuote; it stays empty until Subscribe copies the label into it, so
		/// newQuote called earlier would blank the label.
		/// </summary>
		private string ult="";
		/// <summary>
		/// Callback run after either button closes the form; it stays null unless the non-modal
		/// overload with a handler sets it, and then clicks only close the box.
		/// </summary>
		public DialogResultHandler dialogResultHandler;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedMessageBox));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.showNextTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.captionLabel = new System.Windows.Forms.Label();
            this.captionImageNegative = new System.Windows.Forms.PictureBox();
            this.questionImage = new System.Windows.Forms.PictureBox();
            this.exclamationImage = new System.Windows.Forms.PictureBox();
            this.simpleImage = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.backgroundPanel1 = new com.bravoro.zendetro.controls.element.BackgroundPanel();
            this.textLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.captionImageNegative)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.questionImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exclamationImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleImage)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.backgroundPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(180, 10);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(97, 26);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(283, 10);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(97, 26);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // textLabel
            // 
            this.textLabel.AutoSize = true;
            this.textLabel.BackColor = System.Drawing.Color.Transparent;
            this.textLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.textLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textLabel.ForeColor = System.Drawing.Color.Black;
            this.textLabel.Location = new System.Drawing.Point(15, 15);
            this.textLabel.MaximumSize = new System.Drawing.Size(355, 300);
            this.textLabel.MinimumSize = new System.Drawing.Size(355, 0);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(355, 64);
            this.textLabel.TabIndex = 2;
            this.textLabel.Text = "У вас имеются незакрытые позиции.\r\nВы точн хотите выйти?\r\n\r\n\r\n";
            this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // showNextTimeCheckBox
            // 
            this.showNextTimeCheckBox.AutoSize = true;
            this.showNextTimeCheckBox.Checked = true;
            this.showNextTimeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showNextTimeCheckBox.Location = new System.Drawing.Point(6, 16);
            this.showNextTimeCheckBox.Name = "showNextTimeCheckBox";
            this.showNextTimeCheckBox.Size = new System.Drawing.Size(98, 17);
            this.showNextTimeCheckBox.TabIndex = 3;
            this.showNextTimeCheckBox.Text = "Show next time";
            this.showNextTimeCheckBox.UseVisualStyleBackColor = true;
            // 
            // captionLabel
            // 
            this.captionLabel.AutoEllipsis = true;
            this.captionLabel.BackColor = System.Drawing.Color.Transparent;
            this.captionLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.captionLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.captionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(120)))), ((int)(((byte)(160)))));
            this.captionLabel.Location = new System.Drawing.Point(37, 11);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(212, 18);
            this.captionLabel.TabIndex = 25;
            this.captionLabel.Text = "Position closed removed";
            // 
            // captionImageNegative
            // 
            this.captionImageNegative.Image = ((System.Drawing.Image)(resources.GetObject("captionImageNegative.Image")));
            this.captionImageNegative.Location = new System.Drawing.Point(6, 7);
            this.captionImageNegative.Name = "captionImageNegative";
            this.captionImageNegative.Size = new System.Drawing.Size(24, 24);
            this.captionImageNegative.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.captionImageNegative.TabIndex = 26;
            this.captionImageNegative.TabStop = false;
            // 
            // questionImage
            // 
            this.questionImage.Image = ((System.Drawing.Image)(resources.GetObject("questionImage.Image")));
            this.questionImage.Location = new System.Drawing.Point(110, 15);
            this.questionImage.Name = "questionImage";
            this.questionImage.Size = new System.Drawing.Size(19, 18);
            this.questionImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.questionImage.TabIndex = 27;
            this.questionImage.TabStop = false;
            this.questionImage.Visible = false;
            // 
            // exclamationImage
            // 
            this.exclamationImage.Image = ((System.Drawing.Image)(resources.GetObject("exclamationImage.Image")));
            this.exclamationImage.Location = new System.Drawing.Point(135, 15);
            this.exclamationImage.Name = "exclamationImage";
            this.exclamationImage.Size = new System.Drawing.Size(19, 18);
            this.exclamationImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.exclamationImage.TabIndex = 28;
            this.exclamationImage.TabStop = false;
            this.exclamationImage.Visible = false;
            // 
            // simpleImage
            // 
            this.simpleImage.Image = ((System.Drawing.Image)(resources.GetObject("simpleImage.Image")));
            this.simpleImage.Location = new System.Drawing.Point(160, 15);
            this.simpleImage.Name = "simpleImage";
            this.simpleImage.Size = new System.Drawing.Size(19, 18);
            this.simpleImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.simpleImage.TabIndex = 29;
            this.simpleImage.TabStop = false;
            this.simpleImage.Visible = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel2.Controls.Add(this.cancelButton);
            this.panel2.Controls.Add(this.okButton);
            this.panel2.Controls.Add(this.showNextTimeCheckBox);
            this.panel2.Controls.Add(this.simpleImage);
            this.panel2.Controls.Add(this.exclamationImage);
            this.panel2.Controls.Add(this.questionImage);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(5, 126);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(384, 47);
            this.panel2.TabIndex = 30;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel3.Controls.Add(this.captionImageNegative);
            this.panel3.Controls.Add(this.captionLabel);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(5, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(384, 38);
            this.panel3.TabIndex = 31;
            // 
            // backgroundPanel1
            // 
            this.backgroundPanel1.AutoSize = true;
            this.backgroundPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.backgroundPanel1.Controls.Add(this.textLabel);
            this.backgroundPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundPanel1.Location = new System.Drawing.Point(5, 38);
            this.backgroundPanel1.Name = "backgroundPanel1";
            this.backgroundPanel1.Padding = new System.Windows.Forms.Padding(15);
            this.backgroundPanel1.Size = new System.Drawing.Size(384, 88);
            this.backgroundPanel1.TabIndex = 32;
            // 
            // AdvancedMessageBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(394, 173);
            this.Controls.Add(this.backgroundPanel1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 400);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 200);
            this.Name = "AdvancedMessageBox";
            this.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "sdfs";
            this.Load += new System.EventHandler(this.AdvancedMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.captionImageNegative)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.questionImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exclamationImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleImage)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.backgroundPanel1.ResumeLayout(false);
            this.backgroundPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
		/// <summary>
		/// The designer starts the box checked, so this reads true unless the user unchecks it.
		/// </summary>
		public bool ShowNextTime
		{
			get
			{
				return showNextTimeCheckBox.Checked;
			}
		}
				/// <summary>
				/// Hides Form.Icon with a different type, which is why the constructor sets the
				/// window icon through base.Icon.
				/// </summary>
				public MessageBoxIcon Icon
		{
			set
			{
				// Copies an image from one of the hidden picture boxes into the caption picture;
				// None, Information and every other value fall to simpleImage.
				switch (value)
				{
					case MessageBoxIcon.Question :
						captionImageNegative.Image = questionImage.Image;
						break;
					case MessageBoxIcon.Exclamation :
						captionImageNegative.Image = exclamationImage.Image;
						break;
					default :
						captionImageNegative.Image = simpleImage.Image;
						break;
				}
			}
		}

		/// <summary>
		/// Hiding the check box leaves it checked, so ShowNextTime still reads true when it is not
		/// shown.
		/// </summary>
		public bool AllowShowNextTime
		{
			set
			{
				showNextTimeCheckBox.Visible = value;
			}
		}
		public AdvancedMessageBox()
		{
			InitializeComponent();
			backgroundPanel1.w400 = true;
		}
		public AdvancedMessageBox(string message, string caption, MessageBoxButtons buttons):this()
		{
            // Set the various texts
            this.Text =" "+caption;
			captionLabel.Text = caption;
            textLabel.Text = message;

             // Set up the button
            base.Icon=Resources.getIcon("resources.Icon.ico");
            
            // With OK only, the left button is hidden and the right one becomes OK, so the single
            // button sits at the far right.
            if (buttons == MessageBoxButtons.OK)
            {
                okButton.Visible = false;
				cancelButton.DialogResult=DialogResult.OK;
                cancelButton.Text = Resources.getResource("messageBox.ok");
            }
            else if (buttons == MessageBoxButtons.YesNo)
            {
                // ShowDialog then returns Yes or No instead of the designer's OK and Cancel.
                okButton.DialogResult = DialogResult.Yes;
                cancelButton.DialogResult = DialogResult.No;
                okButton.Text = Resources.getResource("messageBox.yes");
                cancelButton.Text = Resources.getResource("messageBox.no");
            }
            else
            {
                // Every other button set, YesNoCancel included, shows two buttons with the
                // designer's OK and Cancel results.
                okButton.Text = Resources.getResource("messageBox.ok");
                cancelButton.Text = Resources.getResource("messageBox.cancel");
            }
			showNextTimeCheckBox.Text = Resources.getResource("messageBox.showNextTime");
		}
		
		private IInstrument instr;
		public void Subscribe(IInstrument ins)
		{
			// The current text is kept as the template so every quote rebuilds from the
			// placeholders, not from text already filled in.
			ult=textLabel.Text;
			instr=ins;
			if(ins.LastQuote!=null)
			{
				// Fills the text once right away, so the prices show before the first quote
				// arrives; with no quote the placeholders are blanked.
				newQuote(ins.LastQuote); //update once
			}
			else
			{
				this.newQuote(null);
			}
			// The key, the 1 and the empty array match the arguments Unsubscribe passes to
			// removeListener.
			ins.DataCache.QuoteController.addListener(ins.Name,this,1,new object[0]);
		}
		/// <summary>
		/// Removes the listener from the instrument stored by Subscribe, using the name of the one
		/// passed here; call it only after Subscribe.
		/// </summary>
		public void Unsubscribe(IInstrument ins)
		{
			instr.DataCache.QuoteController.removeListener(ins.Name,this,1,new object[0]);
		}

		public void newQuote(QuoteMessage message)
		{
			Quote1Message quote = message as Quote1Message;
			// Any quote that is not a Quote1Message is ignored and leaves the text as it was.
			if (message != null && quote == null) return ;
			// Example: the template "Buy $market$buy / Sell $market$sell" with a null message
			// becomes "Buy  / Sell ", and with a quote each placeholder becomes the formatted ask
			// or bid.
			string txt=ult;
			if(message==null)
			{
				txt= txt.Replace("$market$buy","");
				txt= txt.Replace("$market$sell","");
			}
			else
			{
				// Buy shows the ask and sell shows the bid, each formatted by the instrument.
				txt= txt.Replace("$market$buy", instr.formatPrice(quote.Ask));
				txt= txt.Replace("$market$sell", instr.formatPrice(quote.Bid));
			}
			textLabel.Text=txt;
		}
		public static System.Windows.Forms.DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, ref bool showNextParam)
		{
			AdvancedMessageBox box = new AdvancedMessageBox(message, caption, buttons);
			// ShowDialog blocks until a button with a DialogResult closes the form.
			System.Windows.Forms.DialogResult res = box.ShowDialog();
			// Read after ShowDialog returns, so the caller gets the check box state the user left
			// it in.
			showNextParam = box.ShowNextTime;
			return res;
		}
		public static void ShowMessageNonModal(string message, string caption, MessageBoxButtons buttons)
		{
			AdvancedMessageBox box = new AdvancedMessageBox(message, caption, buttons);
			// No handler is set here, so the button pressed is not reported to anyone.
			box.AllowShowNextTime=false;
			box.StartPosition=FormStartPosition.CenterScreen;
			box.ShowInTaskbar = true;
			box.Show();
			box.BringToFront();  
		}
		public static void ShowMessageNonModal(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, DialogResultHandler resHandler)
		{
			AdvancedMessageBox box = new AdvancedMessageBox(message, caption, buttons);
			box.AllowShowNextTime=false;
			// Only the caption picture changes; the position stays at the designer's CenterScreen.
			box.Icon=icon;
			box.ShowInTaskbar = true;
			box.dialogResultHandler=resHandler;
			box.Show();
			box.BringToFront();  
		}
		public static System.Windows.Forms.DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons,MessageBoxIcon icon)
		{
			AdvancedMessageBox box = new AdvancedMessageBox(message, caption, buttons);
			box.AllowShowNextTime=false;
			box.Icon=icon;
			box.ShowInTaskbar = true;
			System.Windows.Forms.DialogResult res = box.ShowDialog();
			return res;
		}

		/// <summary>
		/// With a null instrument nothing subscribes, so any placeholders stay in the text
		/// unreplaced.
		/// </summary>
		public static System.Windows.Forms.DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, ref bool showNextParam, IInstrument ins)
		{
			AdvancedMessageBox box = new AdvancedMessageBox(message, caption, buttons);
			// Forces the question picture whatever the message, unlike the other helpers, which
			// keep the designer image or take a caller's icon.
			box.Icon=System.Windows.Forms.MessageBoxIcon.Question;
			if(ins!=null)
			{
				box.Subscribe(ins);
			}
			box.ShowInTaskbar = true;
			System.Windows.Forms.DialogResult res = box.ShowDialog();
			// Unsubscribe after the dialog closes so quotes stop reaching the form.
			if(ins!=null)
			{
				box.Unsubscribe(ins);
			}
			showNextParam = box.ShowNextTime;
			return res;
		}

		private void AdvancedMessageBox_Load(object eSpecifyQTYInc, System.EventArgs a)
		{
		}

		private void okButton_Click(object eSpecifyQTYInc, System.EventArgs a)
		{
			// The form closes before the handler runs, so the handler sees a closed box and gets
			// the button's DialogResult, e.g. Yes or No for YesNo.
			Close();
			if (this.dialogResultHandler != null)
				dialogResultHandler(this.okButton.DialogResult);
		}

		private void cancelButton_Click(object eSpecifyQTYInc, System.EventArgs a)
		{
			// Mirrors okButton_Click, reporting the cancel button's result, which is OK when only
			// OK is shown and No for YesNo.
			Close();
			if (this.dialogResultHandler != null)
				dialogResultHandler(this.cancelButton.DialogResult);
		}

	}
}

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Receives the button a non-modal message box was closed with.
	/// </summary>
	public delegate void DialogResultHandler(System.Windows.Forms.DialogResult result);
}
