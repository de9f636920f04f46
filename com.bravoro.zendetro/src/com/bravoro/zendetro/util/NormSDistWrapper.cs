/*
 * Evaluates the standard normal density exp(-x²/2)/√(2π); for example, f(0) is about 0.3989.
 */
using System;

namespace com.bravoro.zendetro.util
{
    /// <summary>
    /// TESTING PURPOSES ONLY!!!
    /// </summary>
    public class NormSDistWrapper : IFunc
    {
        public double f(double x)
        {
            double c = 1 / Math.Sqrt(2 * Math.PI);
            return (c * Math.Exp(-(x * x) / 2));

        }
    }
}
