/*
 * Builds a fixed-layout Windows Forms report header with a customer block, a hidden broker block,
 * a logo, the report name, the account number, a from/to range and a date. The constructor lays
 * out the controls, chooses the logo images and loads the captions from resources. SetParam stores
 * a Hashtable and copies its values, plus customer details from the shared cache, into the value
 * labels. GetHeaderBitmap builds a second header, replays the stored table on it and renders it to
 * a bitmap. The stored table is the only state these two methods share, so SetParam must run
 * first, or the bitmap shows the designer placeholder values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static com.bravoro.zendetro.BaseApplication;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.Properties;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
    public class ReportHeader : UserControl
    {
        private IContainer components = null;
        private Label accountNumberLabel;
        private Label accountNumberText;
        private Label dateText;
        private Label dateLabel;
        private PictureBox logoImage;
        private Label brokerLicenseLabel;
        private Label brokerNamePresidentLabel;
        private Label brokerNameLabel;
        private Label brokerPhoneLabel;
        private Label brokerAddressLabel;
        private Label brokerZipLabel;
        private Label reportNameText;
        private Label fromText;
        private Label fromLabel;
        private Label toText;
        private Label toLabel;
        private AdvancedPanel customerPanel;
        private Label customerNameLabel;
        private Label customerAddressLabel;
        private Label customerZipLabel;
        private AdvancedPanel brokerPanel;
        private PictureBox brokerInfoImage;
        private Label nameText;
        private Label addressText;
        private Label zipText;
        private Label countryText;
        private Label countryLabel;
        /// <summary>
        /// Holds the table last passed to SetParam, which may be null. GetHeaderBitmap replays it
        /// onto a fresh instance.
        /// </summary>
        private Hashtable parameters;

        protected  override void Dispose(Boolean disposing)
        {
            // InitializeComponent never assigns components, so in practice only the base disposal
            // runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions every child control at fixed pixel coordinates. Layout is suspended while
        /// properties are set and resumed at the end, so a single layout pass runs.
        /// AutoScaleMode.None at the end keeps these coordinates unscaled. The texts set here are
        /// placeholders that the constructor and SetParam overwrite.
        /// </summary>
        private void InitializeComponent()
        {
            this.accountNumberLabel = new Label();
            this.accountNumberText = new Label();
            this.dateText = new Label();
            this.dateLabel = new Label();
            this.logoImage = new PictureBox();
            this.reportNameText = new Label();
            this.fromText = new Label();
            this.fromLabel = new Label();
            this.toText = new Label();
            this.toLabel = new Label();
            this.brokerInfoImage = new PictureBox();
            this.brokerPanel = new AdvancedPanel();
            this.brokerLicenseLabel = new Label();
            this.brokerZipLabel = new Label();
            this.brokerNamePresidentLabel = new Label();
            this.brokerAddressLabel = new Label();
            this.brokerNameLabel = new Label();
            this.brokerPhoneLabel = new Label();
            this.customerPanel = new AdvancedPanel();
            this.countryText = new Label();
            this.countryLabel = new Label();
            this.nameText = new Label();
            this.addressText = new Label();
            this.zipText = new Label();
            this.customerNameLabel = new Label();
            this.customerAddressLabel = new Label();
            this.customerZipLabel = new Label();
            ((ISupportInitialize)(this.logoImage)).BeginInit();
            ((ISupportInitialize)(this.brokerInfoImage)).BeginInit();
            this.brokerPanel.SuspendLayout();
            this.customerPanel.SuspendLayout();
            this.SuspendLayout();

            this.accountNumberLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold,
                                                  GraphicsUnit.Point, ((byte)(204)));
            this.accountNumberLabel.Location = new Point(2, 89);
            this.accountNumberLabel.Name = "accountNumberLabel";
            this.accountNumberLabel.Size = new Size(105, 13);
            this.accountNumberLabel.TabIndex = 0;
            this.accountNumberLabel.Text = "Account Number:";
            this.accountNumberLabel.TextAlign = ContentAlignment.MiddleRight;
            this.accountNumberText.AutoSize = true;
            this.accountNumberText.Location = new Point(110, 89);
            this.accountNumberText.Name = "accountNumberText";
            this.accountNumberText.Size = new Size(87, 13);
            this.accountNumberText.TabIndex = 1;
            this.accountNumberText.Text = "Account Number";
            this.accountNumberText.TextAlign = ContentAlignment.MiddleCenter;
            this.dateText.Anchor = AnchorStyles.None;
            this.dateText.AutoSize = true;
            this.dateText.Location = new Point(526, 122);
            this.dateText.Name = "dateText";
            this.dateText.Size = new Size(95, 13);
            this.dateText.TabIndex = 3;
            this.dateText.Text = "2007/11/27 00:00";
            this.dateLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.dateLabel.AutoSize = true;
            this.dateLabel.Font = new Font("Microsoft Sans Serif", 8.25F,
                                                  FontStyle.Bold,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.dateLabel.Location = new Point(711, 150);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new Size(38, 13);
            this.dateLabel.TabIndex = 2;
            this.dateLabel.Text = "Date:";
            this.logoImage.Anchor = AnchorStyles.Right;
            this.logoImage.BorderStyle = BorderStyle.FixedSingle;
            this.logoImage.Image = ResourceText.GetLogoPicture();
            this.logoImage.Location = new Point(210, 8);
            this.logoImage.Name = "logoImage";
            this.logoImage.Size = new Size(414, 32);
            this.logoImage.SizeMode = PictureBoxSizeMode.StretchImage;
            this.logoImage.TabIndex = 5;
            this.logoImage.TabStop = false;
            this.reportNameText.Dock = DockStyle.Bottom;
            this.reportNameText.Font = new Font("Arial", 12F, FontStyle.Bold,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.reportNameText.Location = new Point(3, 138);
            this.reportNameText.Name = "reportNameText";
            this.reportNameText.Size = new Size(624, 35);
            this.reportNameText.TabIndex = 6;
            this.reportNameText.Text = "Margin FX Trading";
            this.reportNameText.TextAlign = ContentAlignment.MiddleCenter;
            this.fromText.AutoSize = true;
            this.fromText.Location = new Point(110, 106);
            this.fromText.Name = "fromText";
            this.fromText.Size = new Size(90, 13);
            this.fromText.TabIndex = 8;
            this.fromText.Text = "Account Number:";
            this.fromLabel.Font = new Font("Microsoft Sans Serif", 8.25F,
                                                  FontStyle.Bold,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.fromLabel.Location = new Point(5, 106);
            this.fromLabel.Name = "label2";
            this.fromLabel.Size = new Size(101, 13);
            this.fromLabel.TabIndex = 7;
            this.fromLabel.Text = "From:";
            this.fromLabel.TextAlign = ContentAlignment.MiddleRight;
            this.toText.AutoSize = true;
            this.toText.Location = new Point(110, 122);
            this.toText.Name = "toText";
            this.toText.Size = new Size(90, 13);
            this.toText.TabIndex = 10;
            this.toText.Text = "Account Number:";
            this.toLabel.Font = new Font("Microsoft Sans Serif", 8.25F,
                                                  FontStyle.Bold,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.toLabel.Location = new Point(5, 122);
            this.toLabel.Name = "label4";
            this.toLabel.Size = new Size(101, 13);
            this.toLabel.TabIndex = 9;
            this.toLabel.Text = "To:";
            this.toLabel.TextAlign = ContentAlignment.MiddleRight;
            this.brokerInfoImage.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.brokerInfoImage.BorderStyle = BorderStyle.FixedSingle;
            this.brokerInfoImage.Image = ResourceText.GetLogoPicture();
            this.brokerInfoImage.Location = new Point(608, 8);
            this.brokerInfoImage.Name = "brokerInfoImage";
            this.brokerInfoImage.Size = new Size(16, 15);
            this.brokerInfoImage.SizeMode = PictureBoxSizeMode.AutoSize;
            this.brokerInfoImage.TabIndex = 12;
            this.brokerInfoImage.TabStop = false;
            this.brokerPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.brokerPanel.BackColor = Color.FloralWhite;
            this.brokerPanel.BorderColor = Color.Gray;
            this.brokerPanel.Controls.Add(this.brokerLicenseLabel);
            this.brokerPanel.Controls.Add(this.brokerZipLabel);
            this.brokerPanel.Controls.Add(this.brokerNamePresidentLabel);
            this.brokerPanel.Controls.Add(this.brokerAddressLabel);
            this.brokerPanel.Controls.Add(this.brokerNameLabel);
            this.brokerPanel.Controls.Add(this.brokerPhoneLabel);
            this.brokerPanel.Location = new Point(354, 43);
            this.brokerPanel.Name = "advancedPanel2";
            this.brokerPanel.Size = new Size(200, 101);
            this.brokerPanel.TabIndex = 12;
            this.brokerPanel.Visible = false;
            this.brokerLicenseLabel.AutoSize = true;
            this.brokerLicenseLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.brokerLicenseLabel.Location = new Point(3, 82);
            this.brokerLicenseLabel.Name = "brokerLicenseLabel";
            this.brokerLicenseLabel.Size = new Size(88, 14);
            this.brokerLicenseLabel.TabIndex = 10;
            this.brokerLicenseLabel.Text = "License Number:";
            this.brokerZipLabel.AutoSize = true;
            this.brokerZipLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.brokerZipLabel.Location = new Point(3, 1);
            this.brokerZipLabel.Name = "brokerZipLabel";
            this.brokerZipLabel.Size = new Size(52, 14);
            this.brokerZipLabel.TabIndex = 5;
            this.brokerZipLabel.Text = "Zip code:";
            this.brokerNamePresidentLabel.AutoSize = true;
            this.brokerNamePresidentLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.brokerNamePresidentLabel.Location = new Point(3, 66);
            this.brokerNamePresidentLabel.Name = "brokerNamePresidentLabel";
            this.brokerNamePresidentLabel.Size = new Size(98, 14);
            this.brokerNamePresidentLabel.TabIndex = 9;
            this.brokerNamePresidentLabel.Text = "Name of president:";
            this.brokerAddressLabel.AutoSize = true;
            this.brokerAddressLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.brokerAddressLabel.Location = new Point(3, 18);
            this.brokerAddressLabel.Name = "brokerAddressLabel";
            this.brokerAddressLabel.Size = new Size(52, 14);
            this.brokerAddressLabel.TabIndex = 6;
            this.brokerAddressLabel.Text = "Address:";
            this.brokerNameLabel.AutoSize = true;
            this.brokerNameLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.brokerNameLabel.Location = new Point(3, 49);
            this.brokerNameLabel.Name = "brokerNameLabel";
            this.brokerNameLabel.Size = new Size(37, 14);
            this.brokerNameLabel.TabIndex = 8;
            this.brokerNameLabel.Text = "Name:";
            this.brokerPhoneLabel.AutoSize = true;
            this.brokerPhoneLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.brokerPhoneLabel.Location = new Point(3, 34);
            this.brokerPhoneLabel.Name = "brokerPhoneLabel";
            this.brokerPhoneLabel.Size = new Size(100, 14);
            this.brokerPhoneLabel.TabIndex = 7;
            this.brokerPhoneLabel.Text = "Telephone Number:";
            this.customerPanel.BackColor = Color.FloralWhite;
            this.customerPanel.BorderColor = Color.Gray;
            this.customerPanel.Controls.Add(this.countryText);
            this.customerPanel.Controls.Add(this.countryLabel);
            this.customerPanel.Controls.Add(this.nameText);
            this.customerPanel.Controls.Add(this.addressText);
            this.customerPanel.Controls.Add(this.zipText);
            this.customerPanel.Controls.Add(this.customerNameLabel);
            this.customerPanel.Controls.Add(this.customerAddressLabel);
            this.customerPanel.Controls.Add(this.customerZipLabel);
            this.customerPanel.Location = new Point(0, 7);
            this.customerPanel.Name = "advancedPanel1";
            this.customerPanel.Size = new Size(207, 78);
            this.customerPanel.TabIndex = 11;
            this.countryText.AutoSize = true;
            this.countryText.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.countryText.Location = new Point(65, 59);
            this.countryText.Name = "country";
            this.countryText.Size = new Size(44, 14);
            this.countryText.TabIndex = 12;
            this.countryText.Text = "country";
            this.countryLabel.AutoSize = true;
            this.countryLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.countryLabel.Location = new Point(4, 60);
            this.countryLabel.Name = "label3";
            this.countryLabel.Size = new Size(48, 14);
            this.countryLabel.TabIndex = 11;
            this.countryLabel.Text = "Country:";
            this.nameText.AutoSize = true;
            this.nameText.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.nameText.Location = new Point(65, 6);
            this.nameText.Name = "name";
            this.nameText.Size = new Size(33, 14);
            this.nameText.TabIndex = 10;
            this.nameText.Text = "name";
            this.addressText.AutoSize = true;
            this.addressText.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.addressText.Location = new Point(65, 24);
            this.addressText.Name = "address";
            this.addressText.Size = new Size(47, 14);
            this.addressText.TabIndex = 9;
            this.addressText.Text = "address";
            this.zipText.AutoSize = true;
            this.zipText.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.zipText.Location = new Point(65, 42);
            this.zipText.Name = "zip";
            this.zipText.Size = new Size(21, 14);
            this.zipText.TabIndex = 8;
            this.zipText.Text = "zip";
            this.customerNameLabel.AutoSize = true;
            this.customerNameLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.customerNameLabel.Location = new Point(4, 6);
            this.customerNameLabel.Name = "customerNameLabel";
            this.customerNameLabel.Size = new Size(37, 14);
            this.customerNameLabel.TabIndex = 7;
            this.customerNameLabel.Text = "Name:";
            this.customerAddressLabel.AutoSize = true;
            this.customerAddressLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.customerAddressLabel.Location = new Point(4, 24);
            this.customerAddressLabel.Name = "customerAddressLabel";
            this.customerAddressLabel.Size = new Size(52, 14);
            this.customerAddressLabel.TabIndex = 6;
            this.customerAddressLabel.Text = "Address:";
            this.customerZipLabel.AutoSize = true;
            this.customerZipLabel.Font = new Font("Arial", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point,
                                                  ((byte)(204)));
            this.customerZipLabel.Location = new Point(4, 42);
            this.customerZipLabel.Name = "customerZipLabel";
            this.customerZipLabel.Size = new Size(49, 14);
            this.customerZipLabel.TabIndex = 5;
            this.customerZipLabel.Text = "City, Zip:";

            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.Controls.Add(this.dateText);
            this.Controls.Add(this.brokerInfoImage);
            this.Controls.Add(this.toText);
            this.Controls.Add(this.brokerPanel);
            this.Controls.Add(this.toLabel);
            this.Controls.Add(this.accountNumberLabel);
            this.Controls.Add(this.fromText);
            this.Controls.Add(this.accountNumberText);
            this.Controls.Add(this.fromLabel);
            this.Controls.Add(this.customerPanel);
            this.Controls.Add(this.logoImage);
            this.Controls.Add(this.reportNameText);
            this.Controls.Add(this.dateLabel);
            this.MaximumSize = new Size(0, 173);
            this.MinimumSize = new Size(627, 100);
            this.Name = "ReportHeader";
            this.Padding = new Padding(3, 0, 0, 0);
            this.Size = new Size(627, 173);
            ((ISupportInitialize)(this.logoImage)).EndInit();
            ((ISupportInitialize)(this.brokerInfoImage)).EndInit();
            this.brokerPanel.ResumeLayout(false);
            this.brokerPanel.PerformLayout();
            this.customerPanel.ResumeLayout(false);
            this.customerPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The logo images set in InitializeComponent are replaced here. When a broker info image
        /// exists, it is shown instead of the logo; with no image at all both picture boxes end up
        /// hidden.
        /// </summary>
        public ReportHeader()
        {
            this.InitializeComponent();
            // The null checks that follow treat a null result from getBmp as a missing image.
            this.logoImage.Image = Resources.getBmp("resources.whitelabel.loginlogo.bmp");
            this.brokerInfoImage.Image = Resources.getBmp("resources.whitelabel.brokerinfo.bmp");
            if (this.brokerInfoImage.Image == null)
            {
                // For example, with no brokerinfo bitmap but a loginlogo bitmap, the small box
                // shows the login logo and the wide logo box is then hidden.
                this.brokerInfoImage.Image = this.logoImage.Image;
            }
            if (this.brokerInfoImage.Image == null)
            {
                this.brokerInfoImage.Visible = false;
            }
            else
            {
                this.logoImage.Visible = false;
            }
            // When report details are turned off, the logo, broker image and customer block are
            // all hidden, whatever the images above decided.
            if (!Const.showReportDetails())
            {
                this.logoImage.Visible = false;
                this.brokerInfoImage.Visible = false;
                this.customerPanel.Visible = false;
            }
            // Captions come from resources with a colon appended, which replaces the placeholder
            // text set in InitializeComponent.
            this.customerNameLabel.Text = Resources.getResource("reportHeader.name") + ":";
            this.customerAddressLabel.Text = Resources.getResource("reportHeader.address") + ":";
            this.customerZipLabel.Text = Resources.getResource("reportHeader.customerzip") + ":";
            this.countryLabel.Text = Resources.getResource("reportHeader.country") + ":";
            // The broker and customer address captions share the same resource key.
            this.brokerAddressLabel.Text = Resources.getResource("reportHeader.address") + ":";
            this.brokerLicenseLabel.Text = Resources.getResource("reportHeader.license") + ":";
            this.brokerNameLabel.Text = Resources.getResource("reportHeader.name") + ":";
            this.brokerNamePresidentLabel.Text = Resources.getResource("reportHeader.president") + ":";
            this.brokerPhoneLabel.Text = Resources.getResource("reportHeader.phone") + ":";
            this.brokerZipLabel.Text = Resources.getResource("reportHeader.brokerzip") + ":";
            this.accountNumberLabel.Text = Resources.getResource("reportHeader.accountnumber") + ":";
            this.fromLabel.Text = Resources.getResource("reportHeader.from") + ":";
            this.toLabel.Text = Resources.getResource("reportHeader.to") + ":";
        }

        /// <summary>
        /// Keys not present leave earlier text in place. A null table is stored and the rest is
        /// skipped, so GetHeaderBitmap then renders the defaults.
        /// </summary>
        public void SetParam(Hashtable param)
        {
            this.parameters = param;
            if (param == null)
            {
                return;
            }
            if (param.ContainsKey("report"))
            {
                // Values are converted with ToString, so a key that is present but mapped to null
                // throws NullReferenceException.
                this.reportNameText.Text = param["report"].ToString();
            }
            if (param.ContainsKey("user"))
            {
                this.accountNumberText.Text = param["user"].ToString();
            }
            // The account text is cleared when it reads "all users" in any letter case, including
            // the text left from an earlier call.
            if (this.accountNumberText.Text.ToLower() == "all users")
            {
                // For example, "All Users" or "ALL USERS" becomes an empty account number.
                this.accountNumberText.Text = "";
            }
            if (param.ContainsKey("begin"))
            {
                this.fromText.Text = param["begin"].ToString();
            }
            if (param.ContainsKey("end"))
            {
                this.toText.Text = param["end"].ToString();
            }
            // Customer name and address come from the shared cache rather than from the
            // parameters; empty parts still leave the joining spaces.
            if ((BaseApplication.App.MultiDataCache.DCache != null))
            {
                // For example, City "A", an empty State and Zip "1" produce "A  1", with two
                // spaces.
                this.zipText.Text = BaseApplication.App.MultiDataCache.DCache.City + " " + BaseApplication.App.MultiDataCache.DCache.State + " " + BaseApplication.App.MultiDataCache.DCache.Zip;
                this.addressText.Text = BaseApplication.App.MultiDataCache.DCache.Streetaddress;
                this.countryText.Text = BaseApplication.App.MultiDataCache.DCache.Country;
                this.nameText.Text = BaseApplication.App.MultiDataCache.DCache.FirstName + " " + BaseApplication.App.MultiDataCache.DCache.Middlename + " " + BaseApplication.App.MultiDataCache.DCache.LastName;
            }
            // The date is shown exactly as given under the "crated" key, with no formatting.
            if (param.ContainsKey("crated"))
            {
                this.dateText.Text = param["crated"].ToString();
            }
        }

        /// <summary>
        /// Draws a fresh header with the stored parameters. The height argument is not used, since
        /// the bitmap takes the header's own height, limited to 173 by MaximumSize.
        /// </summary>
        public Bitmap GetHeaderBitmap(int width, int height)
        {
            // Drawing a new instance leaves this control's size and contents untouched.
            ReportHeader reportHeader = new ReportHeader();
            reportHeader.SetParam(this.parameters);
            reportHeader.Width = width;
            // Height stays between MinimumSize 100 and MaximumSize 173. InitializeComponent sets
            // it to 173, so a width of 800 yields an 800x173 bitmap.
            Bitmap bitmap = new Bitmap(width, reportHeader.Height);
            // An unparented control's Bounds start at (0,0), so the header is drawn from the
            // bitmap's top-left corner.
            reportHeader.DrawToBitmap(bitmap, reportHeader.Bounds);
            return bitmap;
        }
    }
}
