using System.Windows.Forms;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element
{
    public class AdvancedLabel : Label
    {
        private Orientation m_TextOrientation = Orientation.Horizontal;
        public Orientation TextOrientation
        {
            get { return m_TextOrientation; }
            set { m_TextOrientation = value; }
        }

        private StringFormat m_sf = new StringFormat(StringFormatFlags.NoWrap);
        private Rectangle m_rect = new Rectangle();
        /// <summary>
        /// Horizontal text uses the standard Label painting; vertical text is drawn by hand without
        /// a background fill.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_TextOrientation == Orientation.Horizontal)
            {
                base.OnPaint(e);
                return;
            }
            
            // rotate drawing context by 90 degrees
            e.Graphics.RotateTransform( -90.0f );

            // translate (0,0) position to match new aligned form top
            e.Graphics.TranslateTransform( -ClientRectangle.Height, 0 );

            // We dont want to draw any background fills because they will mangle the layout so instead
            // the assumption is the that back colour has been set and we can just paint over the rotated
            // ClientRectangle using NoWrap format to ensure that the title is correctly placed.

            m_rect = ClientRectangle;
            // Swap width with height
            m_rect.Width = ClientRectangle.Height;
            // Start a bit lower
            m_rect.Y += 1;

            // Actually paint the text using the required font and the fore color
            e.Graphics.DrawString( Text, Font, new SolidBrush( ForeColor ), m_rect, m_sf );
        }
    }
}
