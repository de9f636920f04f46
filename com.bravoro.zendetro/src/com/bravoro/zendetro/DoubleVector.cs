/*
 * Wraps a fixed-length array of doubles, zero-filled at construction, with indexed access and an
 * exposed lock object.
 */
namespace com.bravoro.zendetro 
{
	public class DoubleVector : IDoubleVector 
	{
        object accessSync = new object();
        public object AccessSync{
            get{
                return accessSync;
            }
        }

		private double[] values;
		
		public DoubleVector(int length) 
		{
			values = new double[length];
		}
		
		public double this[int index]
		{
			get
			{
				return values[index];
			}
			set
			{
				values[index] = value;
			}
		}
		
		public int Length
		{
			get
			{
				return values.Length;
			}
		}
	}
}
