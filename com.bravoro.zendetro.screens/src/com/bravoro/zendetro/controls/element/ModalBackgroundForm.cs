/*
 * Borderless black form at 40% opacity, kept out of the taskbar and placed manually by its caller,
 * suited to dimming whatever lies beneath it.
 */
using System.Drawing;
namespace com.bravoro.zendetro.controls.element
{
    public class ModalBackgroundForm : System.Windows.Forms.Form
    {
        System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(148, 65);
            this.ForeColor = System.Drawing.Color.Gainsboro;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModalBackgroundForm";
            this.Opacity = 0.4D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
        }
        /// <summary>
        /// default constructor
        /// </summary>
        public ModalBackgroundForm()
        {
            InitializeComponent();
        }
    }
}
