/*
 * Holds a fixed count of vector slots read and written by index; slots stay null until assigned.
 */
namespace com.bravoro.zendetro 
{
	public class DoubleMatrix : IDoubleMatrix 
	{
		object accessSync = new object();
		public object AccessSync{
			get{
				return accessSync;
			}
		}
		object[] vectors;
		public DoubleMatrix(int length) 
		{
			vectors = new object[length];
		}
	
		public IDoubleVector this[int index]
		{
			get
			{
				// The setter stores only IDoubleVector values, so this cast holds.
				return (IDoubleVector)vectors[index];
			}
			set
			{
				vectors[index] = value;
			}
		}
	
		public int Length
		{
			get
			{
				return vectors.Length;
			}
		}
	}
}
