using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.screen {
  public partial class BugsReportScreen : Form {

    // Form overrides dispose to clean up the component list.
    protected override void Dispose (bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose ();
      }
      base.Dispose (disposing);
    }

    private void  InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BugsReportScreen));
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.exportCaptionImage = new System.Windows.Forms.PictureBox();
      this.captionLabel = new System.Windows.Forms.Label();
      this.tip = new System.Windows.Forms.ToolTip(this.components);
      this.backgroundPanel1 = new com.bravoro.zendetro.controls.element.BackgroundPanel();
      this.clearPicture3 = new System.Windows.Forms.PictureBox();
      this.clearPicture2 = new System.Windows.Forms.PictureBox();
      this.clearPicture1 = new System.Windows.Forms.PictureBox();
      this.picture3Label = new System.Windows.Forms.Label();
      this.picture1Label = new System.Windows.Forms.Label();
      this.picture2Label = new System.Windows.Forms.Label();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.label3 = new System.Windows.Forms.Label();
      this.commentText = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.typeCombo = new System.Windows.Forms.ComboBox();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.captionImage1 = new System.Windows.Forms.PictureBox();
      this.captionImage2 = new System.Windows.Forms.PictureBox();
      this.captionImage3 = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.exportCaptionImage)).BeginInit();
      this.backgroundPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.clearPicture3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.clearPicture2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.clearPicture1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.captionImage1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.captionImage2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.captionImage3)).BeginInit();
      this.SuspendLayout();
      // 
      // okButton
      // 
      this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.okButton.Location = new System.Drawing.Point(164, 382);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(110, 28);
      this.okButton.TabIndex = 2;
      this.okButton.Text = "OK";
      this.tip.SetToolTip(this.okButton, "Click to send report");
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cancelButton.Location = new System.Drawing.Point(280, 382);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(110, 28);
      this.cancelButton.TabIndex = 12;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // exportCaptionImage
      // 
      this.exportCaptionImage.Image = ((System.Drawing.Image)(resources.GetObject("exportCaptionImage.Image")));
      this.exportCaptionImage.Location = new System.Drawing.Point(13, 7);
      this.exportCaptionImage.Margin = new System.Windows.Forms.Padding(4);
      this.exportCaptionImage.Name = "exportCaptionImage";
      this.exportCaptionImage.Size = new System.Drawing.Size(24, 24);
      this.exportCaptionImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.exportCaptionImage.TabIndex = 11;
      this.exportCaptionImage.TabStop = false;
      // 
      // captionLabel
      // 
      this.captionLabel.AutoSize = true;
      this.captionLabel.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
      this.captionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(120)))), ((int)(((byte)(160)))));
      this.captionLabel.Location = new System.Drawing.Point(46, 11);
      this.captionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.captionLabel.Name = "captionLabel";
      this.captionLabel.Size = new System.Drawing.Size(90, 18);
      this.captionLabel.TabIndex = 10;
      this.captionLabel.Text = "Bug Report";
      // 
      // backgroundPanel1
      // 
      this.backgroundPanel1.Controls.Add(this.pictureBox4);
      this.backgroundPanel1.Controls.Add(this.typeCombo);
      this.backgroundPanel1.Controls.Add(this.clearPicture3);
      this.backgroundPanel1.Controls.Add(this.clearPicture2);
      this.backgroundPanel1.Controls.Add(this.clearPicture1);
      this.backgroundPanel1.Controls.Add(this.picture3Label);
      this.backgroundPanel1.Controls.Add(this.picture1Label);
      this.backgroundPanel1.Controls.Add(this.picture2Label);
      this.backgroundPanel1.Controls.Add(this.pictureBox3);
      this.backgroundPanel1.Controls.Add(this.pictureBox2);
      this.backgroundPanel1.Controls.Add(this.pictureBox1);
      this.backgroundPanel1.Controls.Add(this.label3);
      this.backgroundPanel1.Controls.Add(this.commentText);
      this.backgroundPanel1.Controls.Add(this.label2);
      this.backgroundPanel1.Controls.Add(this.label6);
      this.backgroundPanel1.Location = new System.Drawing.Point(9, 39);
      this.backgroundPanel1.Name = "backgroundPanel1";
      this.backgroundPanel1.Size = new System.Drawing.Size(381, 330);
      this.backgroundPanel1.TabIndex = 0;
      // 
      // typeCombo
      // 
      this.typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.typeCombo.FormattingEnabled = true;
      this.typeCombo.Items.AddRange (new object[] {
            "Bug Report",
            "Feature Request",
            "Question"});
      this.typeCombo.Location = new System.Drawing.Point(77, 27);
      this.typeCombo.Name = "typeCombo";
      this.typeCombo.Size = new System.Drawing.Size(175, 21);
      this.typeCombo.TabIndex = 70;
      this.typeCombo.SelectedIndexChanged += new System.EventHandler(this.typeCombo_SelectedIndexChanged);
      // 
      // clearPicture3
      // 
      this.clearPicture3.BackColor = System.Drawing.Color.WhiteSmoke;
      this.clearPicture3.Cursor = System.Windows.Forms.Cursors.Hand;
      this.clearPicture3.Image = ((System.Drawing.Image)(resources.GetObject("clearPicture3.Image")));
      this.clearPicture3.Location = new System.Drawing.Point(348, 235);
      this.clearPicture3.Name = "clearPicture3";
      this.clearPicture3.Size = new System.Drawing.Size(16, 16);
      this.clearPicture3.TabIndex = 69;
      this.clearPicture3.TabStop = false;
      this.tip.SetToolTip(this.clearPicture3, "Remove screenshot");
      this.clearPicture3.Visible = false;
      this.clearPicture3.Click += new System.EventHandler(this.clearPicture3_Click);
      // 
      // clearPicture2
      // 
      this.clearPicture2.BackColor = System.Drawing.Color.WhiteSmoke;
      this.clearPicture2.Cursor = System.Windows.Forms.Cursors.Hand;
      this.clearPicture2.Image = ((System.Drawing.Image)(resources.GetObject("clearPicture2.Image")));
      this.clearPicture2.Location = new System.Drawing.Point(227, 235);
      this.clearPicture2.Name = "clearPicture2";
      this.clearPicture2.Size = new System.Drawing.Size(16, 16);
      this.clearPicture2.TabIndex = 68;
      this.clearPicture2.TabStop = false;
      this.tip.SetToolTip(this.clearPicture2, "Remove screenshot");
      this.clearPicture2.Visible = false;
      this.clearPicture2.Click += new System.EventHandler(this.clearPicture2_Click);
      // 
      // clearPicture1
      // 
      this.clearPicture1.BackColor = System.Drawing.Color.WhiteSmoke;
      this.clearPicture1.Cursor = System.Windows.Forms.Cursors.Hand;
      this.clearPicture1.Image = ((System.Drawing.Image)(resources.GetObject("clearPicture1.Image")));
      this.clearPicture1.Location = new System.Drawing.Point(106, 235);
      this.clearPicture1.Name = "clearPicture1";
      this.clearPicture1.Size = new System.Drawing.Size(16, 16);
      this.clearPicture1.TabIndex = 67;
      this.clearPicture1.TabStop = false;
      this.tip.SetToolTip(this.clearPicture1, "Remove screenshot");
      this.clearPicture1.Visible = false;
      this.clearPicture1.Click += new System.EventHandler(this.clearPicture1_Click);
      // 
      // picture3Label
      // 
      this.picture3Label.BackColor = System.Drawing.Color.WhiteSmoke;
      this.picture3Label.Cursor = System.Windows.Forms.Cursors.Hand;
      this.picture3Label.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.picture3Label.ForeColor = System.Drawing.Color.DarkGray;
      this.picture3Label.Location = new System.Drawing.Point(266, 258);
      this.picture3Label.Name = "picture3Label";
      this.picture3Label.Size = new System.Drawing.Size(86, 32);
      this.picture3Label.TabIndex = 66;
      this.picture3Label.Text = "Click to add Screenshot";
      this.picture3Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.tip.SetToolTip(this.picture3Label, "You can attach a screenshot to your report. Click to get it.");
      this.picture3Label.Click += new System.EventHandler(this.picture3Label_Click);
      // 
      // picture1Label
      // 
      this.picture1Label.BackColor = System.Drawing.Color.WhiteSmoke;
      this.picture1Label.Cursor = System.Windows.Forms.Cursors.Hand;
      this.picture1Label.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.picture1Label.ForeColor = System.Drawing.Color.DarkGray;
      this.picture1Label.Location = new System.Drawing.Point(26, 258);
      this.picture1Label.Name = "picture1Label";
      this.picture1Label.Size = new System.Drawing.Size(86, 32);
      this.picture1Label.TabIndex = 65;
      this.picture1Label.Text = "Click to add Screenshot";
      this.picture1Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.tip.SetToolTip(this.picture1Label, "You can attach a screenshot to your report. Click to get it.");
      this.picture1Label.Click += new System.EventHandler(this.picture1Label_Click);
      // 
      // picture2Label
      // 
      this.picture2Label.BackColor = System.Drawing.Color.WhiteSmoke;
      this.picture2Label.Cursor = System.Windows.Forms.Cursors.Hand;
      this.picture2Label.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.picture2Label.ForeColor = System.Drawing.Color.DarkGray;
      this.picture2Label.Location = new System.Drawing.Point(149, 258);
      this.picture2Label.Name = "picture2Label";
      this.picture2Label.Size = new System.Drawing.Size(86, 32);
      this.picture2Label.TabIndex = 64;
      this.picture2Label.Text = "Click to add Screenshot";
      this.picture2Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.tip.SetToolTip(this.picture2Label, "You can attach a screenshot to your report. Click to get it.");
      this.picture2Label.Click += new System.EventHandler(this.picture2Label_Click);
      // 
      // pictureBox3
      // 
      this.pictureBox3.BackColor = System.Drawing.Color.WhiteSmoke;
      this.pictureBox3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
      this.pictureBox3.InitialImage = null;
      this.pictureBox3.Location = new System.Drawing.Point(260, 234);
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.Size = new System.Drawing.Size(105, 80);
      this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox3.TabIndex = 63;
      this.pictureBox3.TabStop = false;
      this.tip.SetToolTip(this.pictureBox3, "Attached screenshot");
      this.pictureBox3.Click += new System.EventHandler(this.picture3Label_Click);
      // 
      // pictureBox2
      // 
      this.pictureBox2.BackColor = System.Drawing.Color.WhiteSmoke;
      this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
      this.pictureBox2.Location = new System.Drawing.Point(139, 234);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(105, 80);
      this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox2.TabIndex = 62;
      this.pictureBox2.TabStop = false;
      this.tip.SetToolTip(this.pictureBox2, "Attached screenshot");
      this.pictureBox2.Click += new System.EventHandler(this.picture2Label_Click);
      // 
      // pictureBox1
      // 
      this.pictureBox1.BackColor = System.Drawing.Color.WhiteSmoke;
      this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
      this.pictureBox1.InitialImage = null;
      this.pictureBox1.Location = new System.Drawing.Point(18, 234);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(105, 80);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox1.TabIndex = 61;
      this.pictureBox1.TabStop = false;
      this.tip.SetToolTip(this.pictureBox1, "Attached screenshot");
      this.pictureBox1.Click += new System.EventHandler(this.picture1Label_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Location = new System.Drawing.Point(34, 212);
      this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(69, 13);
      this.label3.TabIndex = 60;
      this.label3.Text = "Screenshots:";
      // 
      // commentText
      // 
      this.commentText.Location = new System.Drawing.Point(77, 68);
      this.commentText.Margin = new System.Windows.Forms.Padding(4);
      this.commentText.Multiline = true;
      this.commentText.Name = "commentText";
      this.commentText.Size = new System.Drawing.Size(288, 123);
      this.commentText.TabIndex = 1;
      this.tip.SetToolTip(this.commentText, "Write comments to describe bug. ");
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Location = new System.Drawing.Point(15, 71);
      this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(54, 13);
      this.label2.TabIndex = 58;
      this.label2.Text = "Comment:";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.BackColor = System.Drawing.Color.Transparent;
      this.label6.Location = new System.Drawing.Point(15, 30);
      this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(34, 13);
      this.label6.TabIndex = 56;
      this.label6.Text = "Type:";
      // 
      // pictureBox4
      // 
      this.pictureBox4.BackColor = System.Drawing.Color.Transparent;
      this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
      this.pictureBox4.Location = new System.Drawing.Point(18, 210);
      this.pictureBox4.Margin = new System.Windows.Forms.Padding(4);
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.Size = new System.Drawing.Size(16, 16);
      this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox4.TabIndex = 71;
      this.pictureBox4.TabStop = false;
      // 
      // captionImage1
      // 
      this.captionImage1.Image = ((System.Drawing.Image)(resources.GetObject("captionImage1.Image")));
      this.captionImage1.Location = new System.Drawing.Point(9, 387);
      this.captionImage1.Margin = new System.Windows.Forms.Padding(4);
      this.captionImage1.Name = "captionImage1";
      this.captionImage1.Size = new System.Drawing.Size(24, 24);
      this.captionImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.captionImage1.TabIndex = 13;
      this.captionImage1.TabStop = false;
      this.captionImage1.Visible = false;
      // 
      // captionImage2
      // 
      this.captionImage2.Image = ((System.Drawing.Image)(resources.GetObject("captionImage2.Image")));
      this.captionImage2.Location = new System.Drawing.Point(35, 387);
      this.captionImage2.Margin = new System.Windows.Forms.Padding(4);
      this.captionImage2.Name = "captionImage2";
      this.captionImage2.Size = new System.Drawing.Size(24, 24);
      this.captionImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.captionImage2.TabIndex = 14;
      this.captionImage2.TabStop = false;
      this.captionImage2.Visible = false;
      // 
      // captionImage3
      // 
      this.captionImage3.Image = ((System.Drawing.Image)(resources.GetObject("captionImage3.Image")));
      this.captionImage3.Location = new System.Drawing.Point(65, 387);
      this.captionImage3.Margin = new System.Windows.Forms.Padding(4);
      this.captionImage3.Name = "captionImage3";
      this.captionImage3.Size = new System.Drawing.Size(24, 24);
      this.captionImage3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.captionImage3.TabIndex = 15;
      this.captionImage3.TabStop = false;
      this.captionImage3.Visible = false;
      // 
      // BugsReportScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(401, 424);
      this.Controls.Add(this.captionImage3);
      this.Controls.Add(this.captionImage2);
      this.Controls.Add(this.captionImage1);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.exportCaptionImage);
      this.Controls.Add(this.captionLabel);
      this.Controls.Add(this.backgroundPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "BugsReportScreen";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Bug Report";
      ((System.ComponentModel.ISupportInitialize)(this.exportCaptionImage)).EndInit();
      this.backgroundPanel1.ResumeLayout(false);
      this.backgroundPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.clearPicture3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.clearPicture2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.clearPicture1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.captionImage1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.captionImage2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.captionImage3)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.PictureBox exportCaptionImage;
    private System.Windows.Forms.Label captionLabel;
    private com.bravoro.zendetro.controls.element.BackgroundPanel backgroundPanel1;
    private System.Windows.Forms.PictureBox pictureBox3;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox commentText;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label picture3Label;
    private System.Windows.Forms.Label picture1Label;
    private System.Windows.Forms.Label picture2Label;
    private System.Windows.Forms.PictureBox clearPicture3;
    private System.Windows.Forms.PictureBox clearPicture2;
    private System.Windows.Forms.PictureBox clearPicture1;
    private System.Windows.Forms.ToolTip tip;
    private System.Windows.Forms.ComboBox typeCombo;
    private System.Windows.Forms.PictureBox pictureBox4;
    private System.Windows.Forms.PictureBox captionImage1;
    private System.Windows.Forms.PictureBox captionImage2;
    private System.Windows.Forms.PictureBox captionImage3;
  }
}
