using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.chart
{
    internal partial class ChartPanel
    {
        private void InitializeComponent()
        {
            this.seriesList = new ChartSeriesList(this);
            this.Scroller = new HScrollBar();
            this.SuspendLayout();
            // 
            // ChartPanel
            // 
            this.BackColor = Color.White;
            this.Cursor = Cursors.Cross;
            this.Name = "ChartPanel";
            this.Size = new Size(632, 272);
            this.ResumeLayout(false);
        }
    }
}
