/*
 * Shows a ChatTabControl docked along the top of the form with four tab pages whose icons come
 * from imageList1, which is loaded from the form's resources. The constructor builds everything
 * through InitializeComponent.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.screen.LoginScreens
{
    public class TestForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private com.bravoro.zendetro.controls.element.ChatTabControl chatTabControl1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage2;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage3;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage4;

        public TestForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // imageList1 was created with components as its container, so disposing the container
            // also releases the image list.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.chatTabControl1 = new com.bravoro.zendetro.controls.element.ChatTabControl();
            this.tabPage4 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.tabPage3 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.tabPage2 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.tabPage1 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.chatTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "user.gif");
            this.imageList1.Images.SetKeyName(1, "userOff.gif");
            this.imageList1.Images.SetKeyName(2, "letter.gif");

            // 
            // chatTabControl1
            // 
            this.chatTabControl1.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.chatTabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.chatTabControl1.ImageList = this.imageList1;
            this.chatTabControl1.Location = new System.Drawing.Point(0, 0);
            this.chatTabControl1.Name = "chatTabControl1";
            this.chatTabControl1.OfficeDockSides = false;
            this.chatTabControl1.SelectedIndex = 0;
            this.chatTabControl1.ShowDropSelect = false;
            this.chatTabControl1.Size = new System.Drawing.Size(612, 27);
            this.chatTabControl1.TabIndex = 0;
            this.chatTabControl1.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                                    this.tabPage1,
                                                                                                    this.tabPage2,
                                                                                                    this.tabPage3,
                                                                                                    this.tabPage4});
            this.chatTabControl1.TextTips = true;
            // 
            // tabPage4
            // 
            this.tabPage4.ImageIndex = 2;
            this.tabPage4.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage4.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage4.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage4.Location = new System.Drawing.Point(1, 24);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage4.Selected = false;
            this.tabPage4.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage4.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage4.Size = new System.Drawing.Size(610, 2);
            this.tabPage4.TabIndex = 7;
            this.tabPage4.TitleRec = new System.Drawing.Rectangle(243, 7, 49, 15);
            this.tabPage4.ToolTip = "Page";
            // 
            // tabPage3
            // 
            this.tabPage3.ImageIndex = 1;
            this.tabPage3.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage3.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage3.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage3.Location = new System.Drawing.Point(1, 24);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage3.Selected = false;
            this.tabPage3.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage3.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage3.Size = new System.Drawing.Size(610, 2);
            this.tabPage3.TabIndex = 6;
            this.tabPage3.TitleRec = new System.Drawing.Rectangle(170, 7, 49, 15);
            this.tabPage3.ToolTip = "Page";
            // 
            // tabPage2
            // 
            this.tabPage2.ImageIndex = 0;
            this.tabPage2.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Location = new System.Drawing.Point(1, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage2.Selected = false;
            this.tabPage2.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Size = new System.Drawing.Size(610, 2);
            this.tabPage2.TabIndex = 5;
            this.tabPage2.TitleRec = new System.Drawing.Rectangle(97, 7, 49, 15);
            this.tabPage2.ToolTip = "Page";
            // 
            // tabPage1
            // 
            this.tabPage1.ImageIndex = 0;
            this.tabPage1.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Location = new System.Drawing.Point(1, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage1.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Size = new System.Drawing.Size(610, 2);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.TitleRec = new System.Drawing.Rectangle(21, 7, 32, 15);
            this.tabPage1.ToolTip = "Page";
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(612, 313);
            this.Controls.Add(this.chatTabControl1);
            this.Name = "TestForm";
            this.Text = "TestForm";
            this.chatTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
