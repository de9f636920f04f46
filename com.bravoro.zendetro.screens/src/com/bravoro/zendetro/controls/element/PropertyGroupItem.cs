/*
 * A clickable list row made of an icon, a link-style caption and a small marker image. Clicks on
 * the icon, on the caption's Click and on the caption's LinkClicked all go through
 * OnClickProperty, which raises ClickProperty only when the row has no children. Selected swaps
 * the icon between two stored images, shows or hides the marker and recolours the caption.
 * SubGroupMode and HaveChildren restyle an already built row for nested or parent entries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
	public class PropertyGroupItem : System.Windows.Forms.UserControl
	{
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox selectedImage;
        private System.Windows.Forms.LinkLabel textLabel;
        private System.Windows.Forms.PictureBox imageLogo;

        /// <summary>
        /// Image shown in the icon slot while the row is not selected. GeImage also returns it.
        /// </summary>
        private Image SShowImage;
        /// <summary>
        /// Image shown in the icon slot while the row is selected.
        /// </summary>
        private Image NShowImage;

        public event EventHandler ClickProperty;

        public PropertyGroupItem()
        {
            InitializeComponent();

            // The designer sets AutoScaleMode to Font. Resetting it here stops the fixed pixel
            // layout from being rescaled on machines with a different system font or DPI.
            AutoScaleMode = AutoScaleMode.None;

            // The designer's 9-point font is replaced with a 12-pixel one, so the caption size no
            // longer follows DPI.
            textLabel.Font = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Pixel);
        }

        public void OnClickProperty()
        {
            // A row with children acts as a group header, so clicks on it are swallowed. The event
            // is also skipped when there are no subscribers.
            if (ClickProperty != null && !_haveChildren)
                ClickProperty(this, new EventArgs());
        }

        /// <summary>
        /// Chains to this() so the child controls exist before their text and images are set. The
        /// marker gets activeImage, and the two icon states get image (unselected) and
        /// selectedItemImage (selected).
        /// </summary>
        public PropertyGroupItem(string text,Image image,Image activeImage, Image selectedItemImage)
            : this()
        {            
            textLabel.Text = text;

            imageLogo.Image = image;
            selectedImage.Image=activeImage;

            NShowImage=selectedItemImage;
            SShowImage=image;
        }

        private void PropertyGroupItem_Load(object sender, System.EventArgs e)
        {
        }

        private void imageLogo_Click(object sender, System.EventArgs e)
        {
            OnClickProperty();
        }

        private void textLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OnClickProperty();
        }

        public string GetText { get { return textLabel.Text; } }
        public Image GeImage { get { return SShowImage; } }

        private bool _selected;			
		public bool Selected 
		{ 
			get { return _selected; }
			set 
			{ 
				// The marker is visible only while selected. The icon and caption colour switch
				// together so the row's look stays consistent.
				_selected = value;
                selectedImage.Visible = value;
                if (_selected)
                {
                    imageLogo.Image=NShowImage;
                    textLabel.LinkColor = Color.FromArgb(237, 115, 33);
                }
                else
                {
                    imageLogo.Image=SShowImage;
                    textLabel.LinkColor = Color.FromArgb(80, 120, 160);
                }
			}
		}

        /// <summary>
        /// Every change here is relative, so each call shifts the layout again. On the designer
        /// size, one call moves the marker from 190 to 170, narrows the caption from 159 to 139 and
        /// moves it from 29 to 22, sets the height to 28→25 and the width to 207→187.
        /// </summary>
        public void SubGroupMode()
        {
            textLabel.Font = new Font("Tahoma",8, FontStyle.Regular);
            textLabel.LinkColor = Color.FromArgb(64, 64, 64);

            imageLogo.Visible = false;
            selectedImage.Left -= 20;
            textLabel.Width -= 20;
            textLabel.Left -= 7;
            Height = 25;
            Width -= 20;
        }

		private bool _haveChildren=false;
		public bool HaveChildren 
		{
			get { return _haveChildren; }
			set 
			{ 
				// Only a true value changes anything: it drops the hand cursors. Setting false
				// keeps whatever cursors are already in place.
				_haveChildren = value;
                if (value)
                {
                    textLabel.Cursor = Cursors.Default;
                    imageLogo.Cursor = Cursors.Default;
                    Cursor = Cursors.Default;
                }
			}
		}

        private void textLabel_Click(object sender, EventArgs e)
        {
            OnClickProperty();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the hidden marker, the icon and the caption. Hand cursors are set on the row and
        /// the icon, and the caption gets the same unselected colours that Selected restores.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyGroupItem));
            this.textLabel = new System.Windows.Forms.LinkLabel();
            this.selectedImage = new System.Windows.Forms.PictureBox();
            this.imageLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.selectedImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // textLabel
            // 
            this.textLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(80, 120, 160);
            this.textLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.textLabel.AutoEllipsis = true;
            this.textLabel.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.textLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textLabel.ForeColor = System.Drawing.Color.FromArgb(80, 120, 160);
            this.textLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.textLabel.LinkColor = System.Drawing.Color.FromArgb(80, 120, 160);
            this.textLabel.Location = new System.Drawing.Point(29, 5);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(159, 23);
            this.textLabel.TabIndex = 29;
            this.textLabel.TabStop = true;
            this.textLabel.Text = "Workspaces and Layouts";
            this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.textLabel_LinkClicked);
            this.textLabel.Click += new System.EventHandler(this.textLabel_Click);
            // 
            // selectedImage
            // 
            this.selectedImage.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.selectedImage.Image = ((System.Drawing.Image)(resources.GetObject("selectedImage.Image")));
            this.selectedImage.Location = new System.Drawing.Point(190, 7);
            this.selectedImage.Name = "selectedImage";
            this.selectedImage.Size = new System.Drawing.Size(16, 16);
            this.selectedImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.selectedImage.TabIndex = 28;
            this.selectedImage.TabStop = false;
            this.selectedImage.Visible = false;
            // 
            // imageLogo
            // 
            this.imageLogo.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.imageLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imageLogo.Location = new System.Drawing.Point(0, 3);
            this.imageLogo.Name = "imageLogo";
            this.imageLogo.Size = new System.Drawing.Size(24, 24);
            this.imageLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imageLogo.TabIndex = 27;
            this.imageLogo.TabStop = false;
            this.imageLogo.Click += new System.EventHandler(this.imageLogo_Click);
            // 
            // PropertyGroupItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.Controls.Add(this.selectedImage);
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.imageLogo);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "PropertyGroupItem";
            this.Size = new System.Drawing.Size(207, 28);
            this.Load += new System.EventHandler(this.PropertyGroupItem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.selectedImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
