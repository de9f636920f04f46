/*
 * Keeps a growable list of boxed doubles; reads look up index minus Shift and yield 0 outside the
 * list, while writes use the raw index.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro 
{
	public class ExpandDoubleVector : IDoubleVector 
	{
        object accessSync = new object();
        public object AccessSync{
            get{
                return accessSync;
            }
        }
		private ArrayList values;
		private int shift;
		public ExpandDoubleVector() 
		{
			values = new ArrayList();
		}
		
		public ExpandDoubleVector(int count) : this() 
		{
			// Pre-fills count zeros so writes to indexes 0 to count-1 succeed.
			values.AddRange(new double[count]);
		}
		
		public System.Collections.ArrayList List 
		{
			get 
			{
				return values;
			}
		}
		
		public void Add(double value) 
		{
			values.Add(value);
		}
		
		public void AddRange(double[] values) 
		{
			this.values.AddRange(values);
		}
		
		public void Insert(int index, double value) 
		{
			values.Insert(index, value);
		}
		
		public void RemoveAt(int index) 
		{
			values.RemoveAt(index);
		}
		
		public void Clear() 
		{
			values.Clear();
		}
		
		public int Shift 
		{
			get 
			{
				return shift;
			}
			set 
			{
				shift = value;
			}
		}
		
		public double this[int index] 
		{
			get 
			{
				index -= shift;
				if (index < 0 || index >= values.Count) 
				{
					// Example: with Shift 2 and three values, index 1 or 5 returns 0, index 2
					// returns the first value.
					return 0;
				}
				return (double)values[index];
			}
			set 
			{
				// Writes ignore Shift; an index outside the list throws.
				values[index] = value;
			}
		}
		
		public int Length 
		{
			get 
			{
				return values.Count;
			}
			set 
			{
				// Setting Length discards all values and refills with zeros.
				values.Clear();
				values.AddRange(new double[value]);
			}
		}
	}
}
