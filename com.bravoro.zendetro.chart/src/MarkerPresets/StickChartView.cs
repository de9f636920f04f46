/*
 * A SymbolMarkerPreset that passes its chart panel and stick value to the base constructor and
 * adds nothing else.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.chart;

namespace MarkerPresets
{
	/// <summary>
	/// Summary description for StickChartView.
	/// </summary>
    class StickChartView : SymbolMarkerPreset
    {
        public StickChartView(ChartPanel chart, int stick)
            : base(chart, stick)
        {
        }
    }
}
