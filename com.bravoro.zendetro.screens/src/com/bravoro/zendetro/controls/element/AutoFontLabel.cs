/*
 * Label-style control that fits its own font to the control in whole-point steps, then draws the
 * text on one line, centred unless TextAlignment changes that. AutoSize does the fitting: it
 * measures the text with the Graphics created once in the constructor, grows or shrinks a trial
 * font and stores the result in myFont, which OnPaint uses. It runs again on each resize and
 * whenever Text changes length, and each run ends by invalidating so the new size gets painted.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace com.bravoro.zendetro.controls.element {
    public class AutoFontLabel : UserControl {

        private IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        void InitializeComponent() {
            this.SuspendLayout();
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(169, 114);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Working format used by OnPaint; the constructor sets no-wrap and centring, and
        /// TextAlignment may later change the horizontal alignment.
        /// </summary>
        StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
        Graphics myGraphics;

        /// <summary>
        /// Current fitted font; it starts as a copy of the control's Font and AutoSize replaces it.
        /// </summary>
        public Font myFont;
        
        string labelText = "";

        public AutoFontLabel() {
            this.DoubleBuffered = true;
            // Kept for the control's lifetime and reused by every MeasureString call in AutoSize.
            myGraphics = this.CreateGraphics();
            myFont = new Font(this.Font.FontFamily, this.Font.Size, this.Font.Style);

            sf.FormatFlags = StringFormatFlags.NoWrap;
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);            

            InitializeComponent();
        }

        protected override void OnResize(EventArgs e) {
            // At 5 pixels or less in either dimension the control is not refitted and keeps its
            // last font.
            if (this.Width <= 5 || this.Height <= 5) {
                return;
            }

            AutoSize();
        }

        //Public Property Text
        public string Text {
            get { return labelText; }
            set { 
                // Only a change in length triggers refitting; text of the same length, such as
                // "12" replaced by "34", keeps the current font and is just repainted.
                bool refresh = (value.Length != labelText.Length);

                labelText = value;
                
                if (refresh)
                {
                    AutoSize();
                }
                else
                {
                    this.Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            e.Graphics.DrawString(Text, myFont, new SolidBrush(this.ForeColor), this.ClientRectangle, sf);


            ((Control)Parent).Invalidate();
        }
        
        private void AutoSize() {
            SizeF lblSize = myGraphics.MeasureString(Text, myFont);
            // Empty text measures as zero, so the font is left as it is.
            if ((lblSize.Width == 0 || lblSize.Height == 0))
                return;
            // Both branches start from the current size; the grow branch is taken only when the
            // text is strictly smaller than the control in both width and height.
            Font newFont = new Font(myFont.FontFamily, myFont.Size, myFont.Style);

            //label is less than label box, get larger
            if ((lblSize.Width < this.Width && lblSize.Height < this.Height)) {
                // bump font size by 1
                newFont = new Font(newFont.FontFamily, newFont.Size + 1, newFont.Style);

                lblSize = myGraphics.MeasureString(Text, newFont);
                // If one point larger already overflows, the current font is kept. Otherwise the
                // loop adds a point until the text overflows and keeps the size just below: from
                // 10 pt, if 11 to 13 fit and 14 overflows, myFont becomes 13 pt.
                if ((lblSize.Width > this.Width || lblSize.Height > this.Height)) {
                    this.Invalidate();
                    return;
                }

                // loop bump font size by 1
                do {
                    newFont = new Font(newFont.FontFamily, newFont.Size + 1, newFont.Style);

                    lblSize = myGraphics.MeasureString(Text, newFont);
                } while (!(lblSize.Width > this.Width || lblSize.Height > this.Height));

                // reset font
                if (myFont.Size != newFont.Size)
                    myFont = new Font(newFont.FontFamily, newFont.Size - 1, newFont.Style);
                this.Invalidate();
                return;
            }

            //label is larger than label box, get smaller
            // loop reduce font size by 1
            do {
                // Steps down until the text is strictly smaller in both dimensions or the size reaches 1 point.
                newFont = new Font(newFont.FontFamily, Math.Max(newFont.Size - 1, 1f), newFont.Style);
                lblSize = myGraphics.MeasureString(Text, newFont);
            } while (!(lblSize.Width < this.Width && lblSize.Height < this.Height) && newFont.Size > 1);

            // reset font
            if (myFont.Size != newFont.Size)
                myFont = newFont;

            this.Invalidate();
        }

        /// <summary>
        /// Only MiddleLeft and MiddleRight are handled, and each keeps vertical centring; any other
        /// value leaves the format unchanged.
        /// </summary>
        public ContentAlignment TextAlignment {
            set {
                switch (value) {
                    case System.Drawing.ContentAlignment.MiddleLeft:
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Center;
                        break;

                    case System.Drawing.ContentAlignment.MiddleRight:
                        sf.Alignment = StringAlignment.Far;
                        sf.LineAlignment = StringAlignment.Center;
                        break;
                }
            }
        }

    }
}
