/*
 * Small user control that paints two image buttons side by side, settings in the left 16 pixels
 * and close in the right 16, and raises the matching event on mouse down. Nothing is painted until
 * SetImages supplies the four images. Mouse movement tracks which half is under the pointer so
 * that half is drawn with its down image, and leaving the control clears it. When
 * EnableSettingsButton is false, the left half is not drawn and clicks there raise nothing.
 */
namespace com.bravoro.zendetro.gui.screen
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ControlBox : UserControl
    {
        private Image imageBtnCloseDown, imageBtnCloseUp, imageBtnSettingsDown, imageBtnSettingsUp;

        public bool EnableSettingsButton = true;

        /// <summary>
        /// Half of the control under the pointer; decides which button is drawn with its down
        /// image.
        /// </summary>
        private ActiveButton btnActive = ActiveButton.None;

        /// <summary>
        /// False until SetImages runs; OnPaint draws nothing before then.
        /// </summary>
        private bool ready = false;

        private ControlBoxHandler closeButtonClick, settingsButtonClick;

        private System.ComponentModel.IContainer components = null;

        #region Public Methods

        public ControlBox()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            // Set after InitializeComponent, so these replace its designer size of 252x125 with
            // room for two 16-pixel buttons.
            this.Width = 32;
            this.Height = 16;
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Expects at least four images, in the order close up, close down, settings up, settings
        /// down.
        /// </summary>
        public void SetImages(Image[] images)
        {
            imageBtnCloseUp = images[0];
            imageBtnCloseDown = images[1];
            imageBtnSettingsUp = images[2];
            imageBtnSettingsDown = images[3];
            ready = true;
        }

        #endregion

        #region Paint Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!ready)
                return;

            //draw settings button
            if (EnableSettingsButton)
            {
                if (this.btnActive == ActiveButton.Settings)
                    e.Graphics.DrawImageUnscaled(imageBtnSettingsDown, 0, 0);
                else
                    e.Graphics.DrawImageUnscaled(imageBtnSettingsUp, 0, 0);
            }

            //draw close button
            if (btnActive == ActiveButton.Close)
                e.Graphics.DrawImageUnscaled(imageBtnCloseDown, 16, 0);
            else
                e.Graphics.DrawImageUnscaled(imageBtnCloseUp, 16, 0);

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            ActiveButton originalbtnActive = this.btnActive;
            if (e.Location.X < 16)
                this.btnActive = ActiveButton.Settings;
            else
                this.btnActive = ActiveButton.Close;

            // Repaints only when the pointer crosses between halves; for example, moving from X=10
            // to X=20 switches from Settings to Close, while moves within one half cause no
            // refresh.
            if (originalbtnActive != this.btnActive)
                this.Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.btnActive = ActiveButton.None;
            this.Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Fires on mouse press and uses the same 16-pixel split as OnMouseMove; the settings
            // handler runs only while the settings button is enabled.
            if (e.Location.X < 16)
            {
                if (this.settingsButtonClick != null && EnableSettingsButton)
                    settingsButtonClick();
            }
            else
            {
                if (this.closeButtonClick != null)
                    closeButtonClick();
            }
        }

        /// <summary>
        /// Custom accessors keep handlers in private fields, so OnMouseDown can test them for null
        /// and invoke them directly.
        /// </summary>
        public event ControlBoxHandler CloseButtonClick
        {
            add
            {
                this.closeButtonClick += value;
            }
            remove
            {
                this.closeButtonClick -= value;
            }
        }

        public event ControlBoxHandler SettingsButtonClick
        {
            add
            {
                this.settingsButtonClick += value;
            }
            remove
            {
                this.settingsButtonClick -= value;
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ControlBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ControlBox";
            this.Size = new System.Drawing.Size(252, 125);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
