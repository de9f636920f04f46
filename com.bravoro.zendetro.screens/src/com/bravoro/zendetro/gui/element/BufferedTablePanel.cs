/*
 * A TableLayoutPanel that draws through a double buffer, redraws on resize, and fully repaints
 * itself with Refresh after each scroll.
 */
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
    class BufferedTablePanel : TableLayoutPanel
    {
        public BufferedTablePanel(): base()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.FixedWidth, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Refresh();
        }
    }
}
