/*
 * A multi-dimensional array view: counts per dimension as int arrays, element access by index
 * array with a throwExceptions flag, vector and matrix forms, resizing one dimension, element type
 * and Length.
 */
namespace PTLRuntime.Shared.Interfaces
{
	public interface IArrayReferenced
	{
		int[] GetCount();
		void SetCount(int[] values);
		object GetValue(int[] indexes, bool throwExceptions);
		void SetValue(int[] indexes, object value, bool throwExceptions);
		object[] GetVector();
		object[][] GetMatrix();
		bool Resize(int dimension, int new_size);
		PTLDataTypes DataType { get; }
		int Length { get; }
	}
}
