using ChartElements;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// A drawing tool being placed on a chart panel: points given in screen coordinates are
    /// turned into (time, price) points of the tool.
    /// </summary>
    internal class ChartState
    {
        public ChartPanel panel;
        public ChartDrawingObject Tool;
        private int pointCount;

        public ChartState(ChartPanel panel, ChartDrawingObject tool)
        {
            this.panel = panel;
            this.Tool = tool;
        }

        public void AddPoint(int x, int y)
        {
            if (panel == null || Tool == null || Tool.points == null || panel.ViewStates.Count == 0)
                return;
            double[] p = App.Studies.ChartState.ScreenToTimePrice(panel, x, y, Tool.winNum < 0 ? 0 : Tool.winNum, Tool.stickTo);
            int i = pointCount < Tool.points.Length ? pointCount : Tool.points.Length - 1;
            // The points still to come start where this one lies, so a part-placed tool draws in place.
            for (int j = i; j < Tool.points.Length; j++)
            {
                Tool.points[j][0] = p[0];
                Tool.points[j][1] = p[1];
            }
            pointCount++;
        }

        /// <summary>Every point of the tool has been placed.</summary>
        public bool IsComplete
        {
            get { return Tool == null || Tool.points == null || pointCount >= Tool.points.Length; }
        }
    }
}
