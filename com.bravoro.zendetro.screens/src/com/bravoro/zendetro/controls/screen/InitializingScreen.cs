/*
 * Shows a borderless, always-on-top splash window with one centred label while the application
 * starts. Both constructors set the title and the label to the configured AppName plus "
 * Initializing...", or to DefaultDirTrader when AppName is empty. When no configuration is loaded,
 * the parameterless constructor keeps the designer's default text, while the bool overload uses
 * Const.getBuilderName instead. The form's red background is also its transparency key, so only
 * the white bordered panel shows.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
    public class InitializingScreen : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private AdvancedPanel advancedPanel1;
        private Label message;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);

        }

        public InitializingScreen()
        {
            //
            // Requis pour la prise en charge du Concepteur Windows Forms
            //
            InitializeComponent();
            // Without a loaded configuration, the designer's default label and title are kept.
            if (BaseApplication.configXML != null)
            {
                string name = "";
                if (!string.IsNullOrEmpty(BaseApplication.configXML.AppName))
                {
                    name = BaseApplication.configXML.AppName + " Initializing...";
                }
                else
                {
                    name = BaseApplication.configXML.DefaultDirTrader + " Initializing...";
                }
                this.Text = name;
                message.Text = name;
            }

        }
        /// <summary>
        /// The builder argument is never read; choosing this overload is what adds the builder-name
        /// fallback when no configuration is loaded.
        /// </summary>
        public InitializingScreen(bool builder)
        {

            //
            // Requis pour la prise en charge du Concepteur Windows Forms
            //
            InitializeComponent();
            if (BaseApplication.configXML != null)
            {
                string name = "";
                if (!string.IsNullOrEmpty(BaseApplication.configXML.AppName))
                {
                    name = BaseApplication.configXML.AppName + " Initializing...";
                }
                else
                {
                    name = BaseApplication.configXML.DefaultDirTrader + " Initializing...";
                }
                this.Text = name;
                message.Text = name;
            }
            else
            {
                string strbuildername = Const.getBuilderName() + " Initializing...";
                this.Text = strbuildername;
                message.Text = strbuildername;
            }

        }

        #region Code généré par le Concepteur Windows Form
        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitializingScreen));
            this.advancedPanel1 = new AdvancedPanel();
            this.message = new System.Windows.Forms.Label();
            this.advancedPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // advancedPanel1
            // 
            this.advancedPanel1.BackColor = System.Drawing.Color.White;
            this.advancedPanel1.BorderColor = System.Drawing.Color.Gray;
            this.advancedPanel1.Controls.Add(this.message);
            this.advancedPanel1.Location = new System.Drawing.Point(1, 1);
            this.advancedPanel1.Name = "advancedPanel1";
            this.advancedPanel1.Size = new System.Drawing.Size(262, 37);
            this.advancedPanel1.TabIndex = 1;
            // 
            // message
            // 
            this.message.Location = new System.Drawing.Point(8, 10);
            this.message.Name = "message";
            this.message.Size = new System.Drawing.Size(235, 17);
            this.message.TabIndex = 1;
            this.message.Text = "Protrader . NET initializing...";
            this.message.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InitializingScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(264, 39);
            this.ControlBox = false;
            this.Controls.Add(this.advancedPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InitializingScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InitializingScreen";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Red;
            this.advancedPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
