using ChartElements;
using com.bravoro.zendetro.chart;
using System.Drawing.Drawing2D;

namespace FibonacciTools
{
    internal class FibonacciLines : ChartDrawingObject
    {
        public FibonacciLines(ChartPanel p, int stick)
        {
            chart2 = p;
            points = new double[2][];
            for (int i = 0; i < 2; i++)
            {
                points[i] = new double[2];
            }

            stickTo2 = stick;
            // The default levels are 61.8, 50 and 38.2 percent of the range between the two
            // points.
            levels = new double[3];
            levels[0] = 61.8;
            levels[1] = 50;
            levels[2] = 38.2;
            selectedPoint = -1;
        }
    }
}
