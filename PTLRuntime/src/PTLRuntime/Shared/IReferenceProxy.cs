/*
 * Keyed proxy that reads and sets a value or assigns an ArrayList with a reverse flag; both
 * setters return bool.
 */
using System.Collections;
using PTLRuntime.Shared;

namespace PTLRuntime.Shared
{
	public interface IReferenceProxy
	{
		object GetValue();
		bool SetValue(object obj);
		bool SetArray(ArrayList array, bool reverse);
		string Key { get; }
	}
}
