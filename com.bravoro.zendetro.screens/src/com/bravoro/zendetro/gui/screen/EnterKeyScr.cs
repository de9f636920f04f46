/*
 * A modal dialog that asks for a branding server and key. OK and Cancel carry their DialogResult,
 * so clicking either closes a ShowDialog call with that result. The caller then reads
 * BrandingSever and BrandingKey, which pass straight through to the two text boxes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen {
  public class EnterKeyScr : System.Windows.Forms.Form {
    #region fields & init
    private IContainer components = null;
    private Label licenceServerLabel;
    private Label keyLabel;
    private Button okButton;
    private Button cancelButton;
    private TextBox serverTextbox;
    private TextBox keyTextbox;
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
      this.licenceServerLabel = new System.Windows.Forms.Label();
      this.keyLabel = new System.Windows.Forms.Label();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.serverTextbox = new System.Windows.Forms.TextBox();
      this.keyTextbox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // licenceServerLabel
      // 
      this.licenceServerLabel.AutoSize = true;
      this.licenceServerLabel.Location = new System.Drawing.Point(24, 24);
      this.licenceServerLabel.Name = "licenceServerLabel";
      this.licenceServerLabel.Size = new System.Drawing.Size(84, 13);
      this.licenceServerLabel.TabIndex = 0;
      this.licenceServerLabel.Text = "Branding server:";
      // 
      // keyLabel
      // 
      this.keyLabel.AutoSize = true;
      this.keyLabel.Location = new System.Drawing.Point(24, 62);
      this.keyLabel.Name = "keyLabel";
      this.keyLabel.Size = new System.Drawing.Size(72, 13);
      this.keyLabel.TabIndex = 1;
      this.keyLabel.Text = "Branding key:";
      // 
      // okButton
      // 
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Location = new System.Drawing.Point(71, 98);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 2;
      this.okButton.Text = "button1";
      this.okButton.UseVisualStyleBackColor = true;
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(219, 98);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 3;
      this.cancelButton.Text = "button2";
      this.cancelButton.UseVisualStyleBackColor = true;
      // 
      // serverTextbox
      // 
      this.serverTextbox.Location = new System.Drawing.Point(152, 21);
      this.serverTextbox.Name = "serverTextbox";
      this.serverTextbox.Size = new System.Drawing.Size(205, 20);
      this.serverTextbox.TabIndex = 4;
      // 
      // keyTextbox
      // 
      this.keyTextbox.Location = new System.Drawing.Point(152, 59);
      this.keyTextbox.Name = "keyTextbox";
      this.keyTextbox.Size = new System.Drawing.Size(100, 20);
      this.keyTextbox.TabIndex = 5;
      // 
      // EnterKeyScr
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(376, 157);
      this.Controls.Add(this.keyTextbox);
      this.Controls.Add(this.serverTextbox);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.keyLabel);
      this.Controls.Add(this.licenceServerLabel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EnterKeyScr";
      this.Text = "Enter branding key";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region IJBInit Members

    public EnterKeyScr() {
      InitializeComponent();
    }

    /// <summary>
    /// The constructor does not call this, so until it runs the buttons keep their designer texts.
    /// </summary>
    virtual public void Localize() {
      this.Text = Resources.getResource("EnterKeyScr.Text");
      this.licenceServerLabel.Text = Resources.getResource("EnterKeyScr.licenceServerLabel.Text");
      this.keyLabel.Text = Resources.getResource("EnterKeyScr.keyLabel.Text");
      this.okButton.Text = Resources.getResource("EnterKeyScr.okButton.Text");
      this.cancelButton.Text = Resources.getResource("EnterKeyScr.cancelButton.Text");
    }

    #endregion

    #region Properties
    /// <summary>
    /// Not stored separately: it reads and writes the server text box directly.
    /// </summary>
    public string BrandingSever {
      get { return this.serverTextbox.Text; }
      set { this.serverTextbox.Text = value; }
    }
    public string BrandingKey {
      get { return this.keyTextbox.Text; }
      set { this.keyTextbox.Text = value; }
    }
    #endregion

  }
}
