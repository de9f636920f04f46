/*
 * Holds the open, high, low, close and volume of one bar, set in that argument order by the
 * constructor.
 */
namespace com.bravoro.zendetro.chart
{
    internal class PriceBar
    {
        public double open;
        public double high;
        public double low;
        public double close;
        public double volume;
        public PriceBar(double o, double h, double l, double c, double v)
        {
            open = o;
            high = h;
            low = l;
            close = c;
            volume = v;
        }

    }
}
