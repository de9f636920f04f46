/*
 * Displays an option's risk figures in five bordered label boxes that newQuote rewrites from each
 * incoming quote. The Greeks are multiplied by Amount, which the caller sets, before MoneyFormat
 * formats them. Every message that can't supply the figures makes all five boxes show zero. The
 * constructor replaces the designer label texts with resource strings.
 */
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.Utils;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Panel that shows one option's risk figures. Delta, gamma, theta and vega are scaled by
    /// Amount; volatility is shown as a percentage and not scaled.
    /// </summary>
    public class RiskManagPanel : ExpandablePanel
    {
        /// <summary>
        /// deltaAmountLabel and deltaAmountBox hold the volatility figure, as their designer text
        /// and newQuote show.
        /// </summary>
        private Label deltaLabel;
        private Label deltaAmountLabel;
        private Label gamaLabel;
        private Label deltaBox;
        private Label deltaAmountBox;
        private Label gammaBox;
        private Label thetaLabel;
        private Label vegaLabel;
        private Label thetaBox;
        private Label vegaBox;

        /// <summary>
        /// Boxes start at "0.0", while the reset paths in newQuote write "0.00". Each SetChildIndex
        /// call moves a control to index 0, so vegaBox, which is set last, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.deltaLabel = new System.Windows.Forms.Label();
            this.deltaAmountLabel = new System.Windows.Forms.Label();
            this.gamaLabel = new System.Windows.Forms.Label();
            this.thetaLabel = new System.Windows.Forms.Label();
            this.vegaLabel = new System.Windows.Forms.Label();
            this.deltaBox = new System.Windows.Forms.Label();
            this.deltaAmountBox = new System.Windows.Forms.Label();
            this.gammaBox = new System.Windows.Forms.Label();
            this.thetaBox = new System.Windows.Forms.Label();
            this.vegaBox = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.deltaLabel.Location = new System.Drawing.Point(5, 33);
            this.deltaLabel.Name = "deltaLabel";
            this.deltaLabel.Size = new System.Drawing.Size(78, 15);
            this.deltaLabel.TabIndex = 1;
            this.deltaLabel.Text = "Delta:";
            this.deltaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.deltaAmountLabel.Location = new System.Drawing.Point(5, 57);
            this.deltaAmountLabel.Name = "deltaAmountLabel";
            this.deltaAmountLabel.Size = new System.Drawing.Size(76, 15);
            this.deltaAmountLabel.TabIndex = 2;
            this.deltaAmountLabel.Text = "Mid volatility:";
            this.deltaAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.gamaLabel.Location = new System.Drawing.Point(5, 81);
            this.gamaLabel.Name = "gamaLabel";
            this.gamaLabel.Size = new System.Drawing.Size(76, 15);
            this.gamaLabel.TabIndex = 3;
            this.gamaLabel.Text = "Gamma:";
            this.gamaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.thetaLabel.Location = new System.Drawing.Point(181, 33);
            this.thetaLabel.Name = "thetaLabel";
            this.thetaLabel.Size = new System.Drawing.Size(54, 15);
            this.thetaLabel.TabIndex = 4;
            this.thetaLabel.Text = "Theta:";
            this.thetaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.vegaLabel.Location = new System.Drawing.Point(183, 54);
            this.vegaLabel.Name = "vegaLabel";
            this.vegaLabel.Size = new System.Drawing.Size(52, 15);
            this.vegaLabel.TabIndex = 5;
            this.vegaLabel.Text = "Vega:";
            this.vegaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.deltaBox.BackColor = System.Drawing.SystemColors.Control;
            this.deltaBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deltaBox.Location = new System.Drawing.Point(81, 30);
            this.deltaBox.Name = "deltaBox";
            this.deltaBox.Size = new System.Drawing.Size(82, 18);
            this.deltaBox.TabIndex = 6;
            this.deltaBox.Text = "0.0";
            this.deltaBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.deltaAmountBox.BackColor = System.Drawing.SystemColors.Control;
            this.deltaAmountBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deltaAmountBox.Location = new System.Drawing.Point(81, 54);
            this.deltaAmountBox.Name = "deltaAmountBox";
            this.deltaAmountBox.Size = new System.Drawing.Size(82, 18);
            this.deltaAmountBox.TabIndex = 7;
            this.deltaAmountBox.Text = "0.0";
            this.deltaAmountBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.gammaBox.BackColor = System.Drawing.SystemColors.Control;
            this.gammaBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gammaBox.Location = new System.Drawing.Point(81, 78);
            this.gammaBox.Name = "gammaBox";
            this.gammaBox.Size = new System.Drawing.Size(82, 18);
            this.gammaBox.TabIndex = 8;
            this.gammaBox.Text = "0.0";
            this.gammaBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.thetaBox.BackColor = System.Drawing.SystemColors.Control;
            this.thetaBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.thetaBox.Location = new System.Drawing.Point(235, 30);
            this.thetaBox.Name = "thetaBox";
            this.thetaBox.Size = new System.Drawing.Size(76, 18);
            this.thetaBox.TabIndex = 9;
            this.thetaBox.Text = "0.0";
            this.thetaBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.vegaBox.BackColor = System.Drawing.SystemColors.Control;
            this.vegaBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.vegaBox.Location = new System.Drawing.Point(235, 54);
            this.vegaBox.Name = "vegaBox";
            this.vegaBox.Size = new System.Drawing.Size(76, 18);
            this.vegaBox.TabIndex = 10;
            this.vegaBox.Text = "0.0";
            this.vegaBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.Controls.Add(this.vegaBox);
            this.Controls.Add(this.thetaBox);
            this.Controls.Add(this.gammaBox);
            this.Controls.Add(this.deltaAmountBox);
            this.Controls.Add(this.deltaBox);
            this.Controls.Add(this.vegaLabel);
            this.Controls.Add(this.thetaLabel);
            this.Controls.Add(this.gamaLabel);
            this.Controls.Add(this.deltaAmountLabel);
            this.Controls.Add(this.deltaLabel);
            this.Name = "RiskManagPanel";
            this.Size = new System.Drawing.Size(324, 98);
            this.Controls.SetChildIndex(this.deltaLabel, 0);
            this.Controls.SetChildIndex(this.deltaAmountLabel, 0);
            this.Controls.SetChildIndex(this.gamaLabel, 0);
            this.Controls.SetChildIndex(this.thetaLabel, 0);
            this.Controls.SetChildIndex(this.vegaLabel, 0);
            this.Controls.SetChildIndex(this.deltaBox, 0);
            this.Controls.SetChildIndex(this.deltaAmountBox, 0);
            this.Controls.SetChildIndex(this.gammaBox, 0);
            this.Controls.SetChildIndex(this.thetaBox, 0);
            this.Controls.SetChildIndex(this.vegaBox, 0);
            this.ResumeLayout(false);

        }

        public RiskManagPanel()
        {
            InitializeComponent();
            // Resource texts override the designer texts, so these run after InitializeComponent.
            this.deltaLabel.Text = Resources.getResource("RiskManagPanel.deltaLabel");
            this.deltaAmountLabel.Text = Resources.getResource("RiskManagPanel.deltaAmountLabel");
            this.gamaLabel.Text = Resources.getResource("RiskManagPanel.gamaLabel");
            this.thetaLabel.Text = Resources.getResource("RiskManagPanel.thetaLabel");
            this.vegaLabel.Text = Resources.getResource("RiskManagPanel.vegaLabel");
        }

        private BaseApplication application;
        public BaseApplication App
        {
            get { return application; }
            set
            {
                application = value;
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base property only for references typed as
        /// RiskManagPanel; both paths still reach base.Location.
        /// </summary>
        public new System.Drawing.Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// Starts at 1 so figures show per unit until a position size is set; 0 would show every
        /// scaled figure as zero.
        /// </summary>
        private int amount = 1;
        /// <summary>
        /// Not validated, so a negative value flips every sign, and changing it updates nothing
        /// until the next newQuote. For example, a delta of 0.5 with Amount 10 shows 5.
        /// </summary>
        public int Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
            }
        }

        /// <summary>
        /// Any message that is null, not of type 8, or fails to read resets all five boxes to zero,
        /// so stale figures are never left showing.
        /// </summary>
        public override void newQuote(QuoteMessage message)
        {
            if (message != null)
            {
                // Only type 8 carries the risk figures read below; any other type falls through to
                // the reset.
                if (message.Type == 8)
                {
                    try
                    {
                        // The cast assumes every type 8 message is a Quote4Message; if it is not,
                        // the exception lands in the catch and the boxes reset.
                        Quote4Message quoteMessage = (Quote4Message)message;
                        // The trailing space lines delta up with the right-aligned volatility text
                        // beside it.
                        deltaBox.Text = MoneyFormat.FormatDouble(quoteMessage.Delta * Amount) + " ";
                        // Volatility arrives as a fraction, so 0.25 shows as 25 with a percent
                        // sign.
                        deltaAmountBox.Text = MoneyFormat.FormatDouble(quoteMessage.Volatility * 100f) + "  %";
                        // For example, a gamma of 0.02 with Amount 100 shows as 2 once formatted.
                        gammaBox.Text = MoneyFormat.FormatDouble(quoteMessage.Gamma * Amount);
                        thetaBox.Text = MoneyFormat.FormatDouble(quoteMessage.Theta * Amount);
                        vegaBox.Text = MoneyFormat.FormatDouble(quoteMessage.Vega * Amount);
                    }
                    catch (Exception)
                    {
                        // A failure partway through can leave some boxes already updated; the
                        // catch overwrites all five, so old and new figures never mix.
                        deltaBox.Text = "0.00";
                        deltaAmountBox.Text = "0.00 %";
                        gammaBox.Text = "0.00";
                        thetaBox.Text = "0.00";
                        vegaBox.Text = "0.00";

                    }
                }
                else
                {
                    deltaBox.Text = "0.00";
                    deltaAmountBox.Text = "0.00 %";
                    gammaBox.Text = "0.00";
                    thetaBox.Text = "0.00";
                    vegaBox.Text = "0.00";
                }
            }
            else
            {
                // A null message is reset in the same way as a wrong type.
                deltaBox.Text = "0.00";
                deltaAmountBox.Text = "0.00 %";
                gammaBox.Text = "0.00";
                thetaBox.Text = "0.00";
                vegaBox.Text = "0.00";

            }
        }
    }
}
