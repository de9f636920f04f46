using System;

namespace com.bravoro.zendetro.cash.indicators
{
	public class BaseMath
	{
		/// <summary>
		/// Simple Moving Average
		/// </summary>
		/// <param name="vector">An IDoubleVector object that indicates the roots vector.</param>
		/// <param name="period">An int that indicates the calculated data period.</param>
		/// <param name="shift">An int that indicates the shift position.</param>
		/// <returns>The SMA value.</returns>
		public static double SMA(IDoubleVector vector, int period, int shift, bool skipZeroes)
		{
			double ret = 0;
			// Walks backwards from shift until period values are counted or index 0 is reached.
			// With skipZeroes, zeros do not count toward the period but are still added.
			for(int i=shift,k=0; i>=0 && k<period; i--)
			{
				double v = vector[i];
				if(!skipZeroes ||Math.Abs(v) > 0) k++;
				ret += v;
			}
			// Always divides by period, so a short history gives a smaller value. Example: two
			// values 4 and 6 with period 4 give 10/4 = 2.5.
			return ret/period;
		}

		/// <summary>
		/// Exponential Moving Average
		/// </summary>
		/// <param name="vector">An IDoubleVector object that indicates the roots vector.</param>
		/// <param name="period">An int that indicates the calculated data period.</param>
		/// <param name="shift">An int that indicates the shift position.</param>
		/// <returns>The EMA value.</returns>
		public static double EMA(IDoubleVector vector, int period, int shift, bool skipZeroes)
		{
			bool isFirstEma = true;
			double emaNow = 0;
			// Smoothing factor; period 9 gives 2/10 = 0.2.
			double mpi = (2.0)/(period + 1.0);
			// Runs forwards from index 0 up to shift-1, so the value at shift itself is not
			// included; shift 0 returns 0.
			for(int i=0;i<shift;i++)
			{
				double v = vector[i];
				if(!skipZeroes || Math.Abs(v) > 0)
				{
					if(isFirstEma)
					{
						// Seeds the average with the first counted value, not with an SMA.
						emaNow = v;
						isFirstEma = false;
					}
					else
						emaNow += mpi*(v-emaNow);
				}
			}
			return emaNow;
		}

		/// <summary>
		/// Modified Moving Average
		/// </summary>
		/// <param name="vector">An IDoubleVector object that indicates the roots vector.</param>
		/// <param name="period">An int that indicates the calculated data period.</param>
		/// <param name="shift">An int that indicates the shift position.</param>
		/// <returns>The MMA value.</returns>
		public static double MMA(IDoubleVector vector, int period, int shift, bool skipZeroes)
		{
			int i=0;
			// Starts from the value at shift. A non-positive start value skips the loop and is
			// returned as it is.
			double oldVal = vector[shift];
			double ratio = 1.0/period;
			for(int k=0;k<period && i<=shift && oldVal>0;i++)
			{
				double v = vector[shift-i];
				if(!skipZeroes || Math.Abs(v) > 0)
				{
					// Each step moves 1/period toward v; period 4 gives v*0.25 + old*0.75.
					oldVal = v*ratio + oldVal*(1.0-ratio);
					++k;
				}
			}
			return oldVal;
		}

		/// <summary>
		/// Linear Weighted Moving Average
		/// </summary>
		/// <param name="vector">An IDoubleVector object that indicates the roots vector.</param>
		/// <param name="period">An int that indicates the calculated data period.</param>
		/// <param name="shift">An int that indicates the shift position.</param>
		/// <returns>The LWMA value.</returns>
		public static double LWMA(IDoubleVector vector, int period, int shift, bool skipZeroes)
		{
			int i=0;
			double sum=0;
			double norm=0;
			// The newest value gets weight period and each older counted value one less. Period 3
			// over 6,5,4 gives (18+10+4)/6 ≈ 5.33.
			int weight = period;
			double wk = 1.0/period;
			for(;weight>0 && i<=shift;i++)
			{
				double v = vector[shift-i];
				if(!skipZeroes || Math.Abs(v) > 0)
				{
					sum += weight*v;
					norm += weight;
					--weight;
				}
			}
			// If no value is counted, norm is 0 and the result is NaN.
			return sum/norm;
		}

		/// <summary>
		/// Smoothed Moving Average
		/// </summary>
		/// <param name="vector">An IDoubleVector object that indicates the roots vector.</param>
		/// <param name="period">An int that indicates the calculated data period.</param>
		/// <param name="shift">An int that indicates the shift position.</param>
		/// <returns>The SMMA value.</returns>
		public static double SMMA(IDoubleVector vector, int period, int shift, bool skipZeroes)
		{
			bool isFirstEma = true;
			double ret = 0;
			// Recomputes a windowed sum for every position from the start of the vector, so the
			// cost grows with length times period.
			for(int x=0;x<=vector.Length-1-shift;x++)
			{
				double sum = 0;
				for(int i=x,k=0; i>=0 && k<period; i--)
				{
					double v = vector[vector.Length-1-i];
					if(!skipZeroes ||Math.Abs(v) > 0) k++;
					sum += v;
				}
				if(isFirstEma)
				{
					ret = sum/period;
					isFirstEma = false;
				}
				else
					ret = (sum-ret+vector[vector.Length-1-x])/period;
			}
			return ret;
		}

		/// <summary>
		/// Moving Average (maMode are 0..3)
		/// </summary>
		/// <param name="maMode">An int that indicates the mode of MA.</param>
		/// <param name="vector">An IDoubleVector object that indicates the roots vector.</param>
		/// <param name="period">An int that indicates the calculated data period.</param>
		/// <param name="shift">An int that indicates the shift position.</param>
		/// <returns>The MA value.</returns>
		public static double MA(int maMode, IDoubleVector vector, int period, int shift, bool skipZeroes)
		{
			// Modes: 0 SMA, 1 EMA, 2 SMMA, 3 LWMA. Any other mode returns 0; MMA is not reachable
			// from here.
			switch(maMode)
			{
				case 0:  return SMA(vector, period, shift, skipZeroes);
				case 1:  return EMA(vector, period, shift, skipZeroes);
				case 2:  return SMMA(vector, period, shift, skipZeroes);
				case 3:  return LWMA(vector, period, shift, skipZeroes);
				default: break;
			}
			return 0;
		}
	}
}
