/*
 * A value holder that can be duplicated, reassigned and report its PTLDataTypes type.
 */
using PTLRuntime.Shared;

namespace App.Execution
{
	internal interface IValueHolder
	{
		object Duplicate();

		void SetValue(object value);

		PTLDataTypes DataType { get; }
	}
}
